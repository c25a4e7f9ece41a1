// Stand-in for Plugin.Messaging's phone dialer. Dialing is the device's part: this shows the
// number it was asked to call on the console and calls nothing.
using System;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public class CrossMessaging
    {
        public static CrossMessaging Current { get; } = new CrossMessaging();

        public IPhoneCallTask PhoneDialer { get; } = new ConsoleDialer();

        private class ConsoleDialer : IPhoneCallTask
        {
            public bool CanMakePhoneCall => true;

            public void MakePhoneCall(string number, string name = null) =>
                Console.WriteLine("[dialer] calling " + Uri.UnescapeDataString(number ?? string.Empty));
        }
    }
}
