// Stand-in for the Android OS (Android.App): the app's context, activities started and finished as
// Android would, services, pending intents and the notification manager. Only what LetaiDroid
// calls, in the real namespaces. Hosts (the phone, the tests) use these members on top:
//   Android.App.Application.Context            the app's Context (static)
//   Android.App.Activity.Started               static IReadOnlyList<Activity>: started, not finished, in order; last = foreground
//   Activity.Views                              IReadOnlyDictionary<int, View>: the views looked up so far, by resource id
//   Activity.Result                             what SetResult gave (Result.Ok/Canceled)
//   Android.Content.Context.StartActivity(intent)  creates intent.ComponentType, sets its Intent, runs OnCreate(null), OnStart, OnResume
//   Context.SendBroadcast(intent)              creates the receiver intent.ComponentType names and calls OnReceive(context, intent)
//   Android.Content.Intent(Context, Type) / Intent(string action, Uri, Context, Type); PutExtra, GetStringExtra,
//     GetIntExtra, Extras (a Bundle with GetString, null when empty); ComponentType (the Type it names)
//   Android.Views.View.PerformClick(), View.Visibility (ViewStates), TextView.Text
//   Android.Widget.Spinner.Items (IReadOnlyList<string> of the adapter's items), Spinner.SetSelection(int)
//   Android.Appwidget.AppWidgetManager.GetInstance(context): AllocateAppWidgetId(Type provider) (new id > 0),
//     Views(int widgetId) (its last RemoteViews or null), Remove(int widgetId), PlacedWidgets (IReadOnlyDictionary<int, Type>)
//   Android.Widget.RemoteViews.Texts (IReadOnlyDictionary<int, string>), IsVisible(int viewId) (it and the views around it
//     in the layout not Invisible/Gone)
//   Android.App.PendingIntent.Intent; Android.App.NotificationManager.Posted (static, id -> Notification with Title, Text)
//   Firebase.Messaging.RemoteMessage(IDictionary<string, string> data); Firebase.Iid.FirebaseInstanceId.Instance.Token
// Settings (environment): LETAI_NETWORK_TYPE ("MOBILE" or "WIFI", default WIFI) for the active network's type name;
// LETAI_GSM_CELL ("cid,lac") for the GSM cell TelephonyManager reports. Layouts are read from Resources/layout and
// assets from Assets beside the program (AppContext.BaseDirectory).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }

    public class Activity : Context
    {
        private static readonly List<Activity> started = new List<Activity>();
        private readonly Dictionary<int, View> views = new Dictionary<int, View>();
        private IReadOnlyDictionary<int, LayoutView> layout = new Dictionary<int, LayoutView>();

        public static IReadOnlyList<Activity> Started
        {
            get { lock (started) return started.ToArray(); }
        }

        public Intent Intent { get; set; }
        public IReadOnlyDictionary<int, View> Views => views;
        public Result Result { get; private set; } = Result.Canceled;

        internal static void Start(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType, true);
            activity.Intent = intent;
            lock (started) started.Add(activity);
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnResume();
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }

        public void SetContentView(int layoutResID) => layout = LayoutView.Inflate(layoutResID);

        public View FindViewById(int id)
        {
            if (!views.TryGetValue(id, out var view))
            {
                layout.TryGetValue(id, out var entry);
                views[id] = view = (View)Activator.CreateInstance(entry?.ViewType ?? typeof(View));
            }
            return view;
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data) => Result = resultCode;

        public void Finish()
        {
            lock (started) started.Remove(this);
        }

        // Finishes every activity of the app's task: the app is closed.
        public void FinishAffinity()
        {
            lock (started) started.Clear();
        }
    }

    public class Service : Context
    {
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    public class PendingIntent
    {
        private PendingIntent(Intent intent) => Intent = intent;

        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public class Notification
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public class Builder
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Notification Build() => notification;
        }
    }

    public class NotificationManager
    {
        private static readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification>();

        public static IReadOnlyDictionary<int, Notification> Posted
        {
            get { lock (posted) return new Dictionary<int, Notification>(posted); }
        }

        public void Notify(int id, Notification notification)
        {
            lock (posted) posted[id] = notification;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) => Name = name;

        public string Name { get; }
        public string Resource { get; set; }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
