/*
 * Receives Firebase push messages and copies four payload fields into persistent cross-platform
 * settings, where other code can read them by key.
 */
using Android.App;
using Firebase.Messaging;
using Letai.Helpers;
using Plugin.Settings;

namespace Letai.Droid.FirebasePushNotifications
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMessageService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            // An empty data payload changes nothing; otherwise email, amount, page and account are
            // each stored, replacing values left by any earlier push.
            if (message.Data.Values.Count != 0)
            {
                CrossSettings.Current.AddOrUpdateValue("pushPayEmail", message.Data["email"]);
                CrossSettings.Current.AddOrUpdateValue("pushPayAmmount", message.Data["amount"]);
                CrossSettings.Current.AddOrUpdateValue("pushPage", message.Data["page"]);
                CrossSettings.Current.AddOrUpdateValue("pushAccountId", message.Data["account"]);
            }
        }
    }
}
