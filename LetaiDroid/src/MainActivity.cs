/*
 * Starts the Android app. It initialises Forms, records the screen width in dp for App, saves the
 * GSM cell reported by a GsmListener into settings, and saves the extras of a tapped push into
 * settings. Only then does it load App. Current holds the latest created activity for code that
 * needs one, such as CloseApplication.
 */
using Android.App;
using Android.OS;
using Android.Telephony;
using Letai.Droid.Listeners;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Letai.Droid
{
    [Activity(MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        internal static Activity Current { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Current = this;
            Forms.Init(this, bundle);
            // Pixels divided by density give dp: 1080 px at density 3 gives 360.
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);

            // The cell is stored as SpeedTestActivity reads it.
            var gsmListener = new GsmListener();
            gsmListener.CellLocationChanged += (cid, lac) =>
            {
                CrossSettings.Current.AddOrUpdateValue("GpsCid", cid.ToString());
                CrossSettings.Current.AddOrUpdateValue("GpsLac", lac.ToString());
            };
            ((TelephonyManager)GetSystemService(TelephonyService)).Listen(gsmListener, PhoneStateListenerFlags.CellLocation);

            // A tapped push starts the app with its data as extras; MainPage.DoPaymentpush reads them.
            var extras = Intent.Extras;
            // Only a push that names a page is stored; pushClicked marks it as still waiting to be
            // handled.
            if (extras?.GetString("page") != null)
            {
                CrossSettings.Current.AddOrUpdateValue("pushPage", extras.GetString("page"));
                CrossSettings.Current.AddOrUpdateValue("pushPayEmail", extras.GetString("email"));
                CrossSettings.Current.AddOrUpdateValue("pushPayAmmount", extras.GetString("amount"));
                CrossSettings.Current.AddOrUpdateValue("pushAccountId", extras.GetString("account"));
                CrossSettings.Current.AddOrUpdateValue("pushClicked", true);
            }

            // Loaded last, so App starts with the push settings already written.
            LoadApplication(new App());
        }
    }
}
