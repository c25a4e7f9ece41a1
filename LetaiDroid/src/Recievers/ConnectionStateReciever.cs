/*
 * Android implementation of INetworkConnection, registered with the Xamarin.Forms dependency
 * service, that checks the active network on demand and keeps the result in its two properties.
 */
using Letai.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Letai.Droid.Recievers.ConnectionStateReciever))]

namespace Letai.Droid.Recievers
{
    public class ConnectionStateReciever : INetworkConnection
    {
        public bool IsConnected { get; set; }
        public string Type { get; set; }

        public void CheckConnection()
        {
            // Reset first so a failed check never leaves an earlier true; Type is not reset and
            // keeps its last value.
            IsConnected = false;
            try
            {
                var activeConnection = ((Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService)).ActiveNetworkInfo;
                if ((activeConnection != null) && activeConnection.IsConnectedOrConnecting)
                {
                    IsConnected = true;
                    Type = activeConnection.TypeName;
                }
            }
            catch { /* Ignore */}
        }
    }
}
