// Stand-in for the Android OS (Android.Content, .Content.Res, .Util, .OS, .Net): the context with its
// system services, intents, broadcasts, assets, the display and the machine's network as Android
// reports it. See App.cs for the members hosts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Android.App;
using Android.Content.Res;

namespace Android.Content
{
    public class Context
    {
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";

        private static readonly NotificationManager notificationManager = new NotificationManager();

        /// <summary>
        /// Fixed here; on Android this is the installed app's own package name.
        /// </summary>
        public string PackageName => "garvoza.letai";
        public AssetManager Assets { get; } = new AssetManager();
        public Resources Resources { get; } = new Resources();

        public object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Net.ConnectivityManager();
                case TelephonyService: return new Telephony.TelephonyManager();
                case NotificationService: return notificationManager;
                default: return null;
            }
        }

        public void StartActivity(Intent intent)
        {
            // An intent that names no class is silently dropped here, while Android resolves an
            // implicit intent to a matching app and throws ActivityNotFoundException when none
            // exists.
            if (intent.ComponentType != null)
                Activity.Start(intent);
        }

        public void SendBroadcast(Intent intent)
        {
            // Delivered at once on the calling thread, and only to the named receiver; Android
            // delivers broadcasts later and also to receivers matched by action.
            if (intent.ComponentType != null)
                ((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType, true)).OnReceive(this, intent);
        }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);

        // Holds the broadcast open past OnReceive until Finish. Here no process is ended when a
        // broadcast is done, so there is nothing more to hold.
        public PendingResult GoAsync() => new PendingResult();

        public sealed class PendingResult
        {
            public void Finish() { }
        }
    }

    public class ComponentName
    {
        /// <summary>
        /// The context is ignored here; Android takes the component's package name from it.
        /// </summary>
        public ComponentName(Context context, string className) => ClassName = className;

        public string ClassName { get; }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type) => ComponentType = type;

        public Intent(string action, Net.Uri uri, Context packageContext, Type type) : this(action, uri) => ComponentType = type;

        public string Action { get; private set; }
        public Net.Uri Data { get; }
        public Type ComponentType { get; }
        public OS.Bundle Extras => extras.Count == 0 ? null : new OS.Bundle(extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value as string : null;

        public int GetIntExtra(string name, int defaultValue) =>
            extras.TryGetValue(name, out var value) && value is int number ? number : defaultValue;
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }

    public class Resources
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
    }
}

namespace Android.Util
{
    // The display of a common phone: 1080 pixels wide at density 3 (360 dp).
    public class DisplayMetrics
    {
        public int WidthPixels => 1080;
        public float Density => 3f;
    }
}

namespace Android.OS
{
    public class Bundle
    {
        private readonly Dictionary<string, object> values;

        public Bundle() => values = new Dictionary<string, object>();

        internal Bundle(Dictionary<string, object> values) => this.values = new Dictionary<string, object>(values);

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string text;

        private Uri(string text) => this.text = text;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }

    public class ConnectivityManager
    {
        // The machine's network: none when no interface is up (loopback counts, as for Plugin.Connectivity);
        // its type name comes from LETAI_NETWORK_TYPE.
        public NetworkInfo ActiveNetworkInfo =>
            NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up ||
                                                                i.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                ? new NetworkInfo(Environment.GetEnvironmentVariable("LETAI_NETWORK_TYPE") ?? "WIFI")
                : null;
    }

    public class NetworkInfo
    {
        internal NetworkInfo(string typeName) => TypeName = typeName;

        /// <summary>
        /// Always true here, while Android reports the network's actual state.
        /// </summary>
        public bool IsConnectedOrConnecting => true;
        public string TypeName { get; }
    }
}
