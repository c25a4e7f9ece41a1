/*
 * Android side of INotification, registered with Xamarin's DependencyService. It posts a
 * notification that opens a URI when tapped, and sends the Firebase token to the portal.
 */
using Android.App;
using Android.Content;
using Firebase.Iid;
using Letai.Api;
using Letai.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Letai.Droid.Services.NotificationService))]

namespace Letai.Droid.Services
{
    public class NotificationService : INotification
    {
        public void CreateNotification(int messageId, string title, string uri, string content)
        {
            var context = Application.Context;
            // A VIEW intent on the URI, so tapping lets the system pick the app that handles that
            // link.
            var open = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
            // messageId is both the pending intent's request code and the notification id, so a
            // later call with the same id replaces the earlier notification and, through
            // UpdateCurrent, its intent.
            var notification = new Notification.Builder(context)
                .SetSmallIcon(Android.Resource.Drawable.IcDialogInfo)
                .SetContentTitle(title)
                .SetContentText(content)
                .SetContentIntent(PendingIntent.GetActivity(context, messageId, open, PendingIntentFlags.UpdateCurrent))
                .Build();
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).Notify(messageId, notification);
        }

        // The portal keeps the token per device type: 1 is Android.
        public void SendToken()
        {
            ApiClient.RegisterPushToken(FirebaseInstanceId.Instance.Token, 1);
        }
    }
}
