/*
 * Handles Firebase instance-id token refresh events; on each refresh it reads the current token
 * into a local variable.
 */
using Android.App;
using Firebase.Iid;

namespace Letai.Droid.FirebasePushNotifications
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseIidService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
        }
    }
}
