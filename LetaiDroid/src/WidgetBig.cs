/*
 * Home-screen widget provider that shows the balance of the account saved for each widget and, for
 * mobile lines, the remaining traffic, minutes and SMS. Updates come in through OnUpdate or
 * OnReceive. Both walk the widget ids, sign in through LogIn (password first, then IMSI) and push
 * a RemoteViews built on the Widget layout. GetClientInfo finds the account or phone saved under
 * the widget id in CrossSettings and stores the client, balance data and account kind in instance
 * properties, which SetVisibilityUp then reads to fill the views; failures go through
 * SetVisibiltyDown plus a status message. One RemoteViews object is reused for every widget in a
 * pass, so views a call leaves untouched keep the previous widget's values.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Letai.Api;
using Letai.Droid.Helpers;
using Letai.Helpers;
using Letai.PelvitixModels;
using Plugin.Settings;
using Xamarin.Forms;
using Context = Android.Content.Context;
using Exception = System.Exception;
using String = System.String;
using Boolean = System.Boolean;
using Environment = System.Environment;

namespace Letai.Droid
{
    /// <summary>
    /// Registers the class as a receiver for APPWIDGET_UPDATE, with the widget's size and layout
    /// settings taken from the appwidgetprovider XML resource.
    /// </summary>
    [BroadcastReceiver(Label = "Мой баланс")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE"})]
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovider")]
    public class WidgetBig : AppWidgetProvider
    {
        // Written by GetClientInfo and read by SetVisibilityUp in the same pass. TrafficInfo is
        // only refreshed on a mobile match, and it is read only when IsAccountMobile is true.
        private Client Client { get; set; }
        private BalanceInfo TrafficInfo { get; set; }
        private Boolean IsAccountMobile { get; set; }
        private String _internetTraffic;

        // Each id is signed in and filled in turn, and each await finishes before that widget is
        // pushed, so widgets update one after another. Being async void, the method returns to the
        // framework at its first await.
        public override async void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            // Built once for all ids, so every widget gets the same tap target.
            RemoteViews widgetView = BuildRemoteViews(context, appWidgetIds);

            foreach (int widgetId in appWidgetIds)
            {
                await LogIn(widgetView, widgetId);
                appWidgetManager.UpdateAppWidget(widgetId, widgetView);
            }
        }

        // Makes a tap anywhere on the root layout broadcast APPWIDGET_UPDATE back to this
        // provider, with the whole id array as the extra. Because the request code is 0 and
        // UpdateCurrent is set, every such PendingIntent shares one identity and the latest extras
        // replace earlier ones.
        private RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.Widget);

            Intent intent = new Intent(context, typeof(WidgetBig));
            intent.SetAction(AppWidgetManager.ActionAppwidgetUpdate);
            intent.PutExtra(AppWidgetManager.ExtraAppwidgetId, appWidgetIds);
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
            widgetView.SetOnClickPendingIntent(Resource.Id.widgetRelativeLayout, pendingIntent);
            return widgetView;
        }

        public override async void OnReceive(Context context, Intent intent)
        {
            // Removing or disabling a widget drops its saved account choice, keyed by the id as a
            // string. A missing id extra yields 0, so the key "0" is removed instead.
            if (intent.Action.Equals(Constants.AppDelete) || intent.Action.Equals(Constants.AppDisabled))
            {
                int appWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);
                CrossSettings.Current.Remove(appWidgetId.ToString());
            }

            if (intent.Action.Equals(Constants.AppUpdate))
            {
                // The network calls below end after OnReceive returns; the pending result keeps the
                // broadcast, and so the process, alive until the widgets are drawn.
                PendingResult pendingResult = GoAsync();
                ComponentName thisWidget = new ComponentName(context, Class.FromType(typeof(WidgetBig)).Name);
                int[] appWidgetIds = AppWidgetManager.GetInstance(context).GetAppWidgetIds(thisWidget);
                // This fresh view resets all widgets at once through the component name: balance
                // area shown, message area gone, update time hidden but still taking its space,
                // and a tap opens MainActivity.
                RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.Widget);
                widgetView.SetViewVisibility(Resource.Id.widgetMessages, ViewStates.Gone);
                widgetView.SetViewVisibility(Resource.Id.widgetBottom, ViewStates.Visible);
                widgetView.SetViewVisibility(Resource.Id.widgetUpdateTextView, ViewStates.Invisible);
                ComponentName currentWidget = new ComponentName(context, Class.FromType(typeof(WidgetBig)).Name);
                AppWidgetManager manger = AppWidgetManager.GetInstance(context);
                Intent openAppIntent = new Intent(context, typeof(MainActivity));
                PendingIntent openApp = PendingIntent.GetActivity(context, 0, openAppIntent, 0);
                widgetView.SetOnClickPendingIntent(Resource.Id.widgetRelativeLayout, openApp);
                manger.UpdateAppWidget(currentWidget, widgetView);

                // Each widget is then signed in and filled on the same view object. Its refresh
                // icon gets a PendingIntent that re-sends this very intent, so a tap runs this
                // branch again.
                foreach (int widgetId in appWidgetIds)
                {
                    await LogIn(widgetView, widgetId);
                    PendingIntent updatePendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                                widgetView.SetOnClickPendingIntent(Resource.Id.refreshImageView, updatePendingIntent);
                    manger.UpdateAppWidget(widgetId, widgetView);
                }

                // GetIntExtra gives 0 when the extra is absent or not a single int. Only the configure
                // screen sends a single id; 0 is no widget, so it gets no extra sign-in or update.
                int savedWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);
                if (savedWidgetId != 0)
                {
                    // Besides the refresh icon wired in the loop, this widget's update icon also
                    // gets the re-send intent.
                    await LogIn(widgetView, savedWidgetId);
                    PendingIntent updateIconPendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                    widgetView.SetOnClickPendingIntent(Resource.Id.widget_update_icon, updateIconPendingIntent);
                    manger.UpdateAppWidget(savedWidgetId, widgetView);
                }
                // Must follow the last await; finishing earlier would release the broadcast while
                // updates are still pending.
                pendingResult.Finish();
            }
        }

        // Decides which screen a widget shows. With no network, the message area is shown but no
        // status text is set, so it keeps whatever text the view already held. Login and password
        // auth is tried first, and IMSI auth only when that returns null or a false status; either
        // success leads to GetClientInfo. Any exception from the auth calls ends in the
        // service-unavailable message.
        private async Task LogIn(RemoteViews widgetView, int appWidgetId)
        {
            try
            {
                if (!ApiClient.IsNetworkAvailable)
                {
                    widgetView.SetViewVisibility(Resource.Id.widgetMessages, ViewStates.Visible);
                    widgetView.SetViewVisibility(Resource.Id.widgetBottom, ViewStates.Gone);
                    widgetView.SetViewVisibility(Resource.Id.widgetUpdateTextView, ViewStates.Visible);
                    return;
                }

                ApiAuth result = await ApiClient.IsAuthorization(Settings.Login, Settings.Password);

                if (result != null && result.Status)
                {
                    await GetClientInfo(widgetView, appWidgetId);
                }
                else
                {
                    ApiAuthImsi responseImsi = await ApiClient.IsAuthorizationImsi();

                    if (responseImsi != null && responseImsi.Status)
                    { 
                        await GetClientInfo(widgetView, appWidgetId);
                    }
                    else
                    {
                        widgetView.SetViewVisibility(Resource.Id.widgetMessages, ViewStates.Visible);
                        widgetView.SetViewVisibility(Resource.Id.widgetBottom, ViewStates.Gone);
                        widgetView.SetViewVisibility(Resource.Id.widgetUpdateTextView, ViewStates.Visible);
                    }
                }
            }
            catch (Exception)
            {
                SetVisibiltyDown(widgetView);
                widgetView.SetTextViewText(Resource.Id.widgetStatusMessageTextView, Constants.ServiceNotAvailableBig);
            }
        }

        // Walks accounts in the order the API returns them and stops at the first one matching
        // this widget's saved value. Mobile accounts are compared by the phone of every contract
        // in every contract type, other accounts by account id. IsAccountMobile is overwritten for
        // each account walked, so at a match it holds the matched account's kind.
        private async Task GetClientInfo(RemoteViews widgetView, int widgetId)
        {
            try
            {
                Client = await ApiClient.GetClientForWidget();
                if (Client != null && Client.Status)
                {
                    foreach (Account account in Client.AccountsList)
                    {
                        if (account.Type == Messages.Mobile)
                        {
                            IsAccountMobile = true;
                            foreach (ContractType contractType in account.ContractTypesList)
                            {
                                foreach (ContractCommon contract in contractType.ContractCollection)
                                {
                                    // The per-widget setting, keyed by the widget id as a string,
                                    // holds a phone number for mobile accounts or an account id
                                    // otherwise. Without a saved value nothing matches and the
                                    // sign-in message is shown.
                                    string savedPhone = CrossSettings.Current.GetValueOrDefault(widgetId.ToString(), null);
                                    if (savedPhone != null && savedPhone == contract.Phone)
                                    {
                                        widgetView.SetTextViewText(Resource.Id.tvMobileBalance, account.Balance + " ₽");
                                        // Balance details are fetched only for a matched mobile
                                        // line and kept for SetVisibilityUp. If this returns null,
                                        // reading it there throws, and the catch below shows the
                                        // service-unavailable message.
                                        TrafficInfo = (await ApiClient.GetBalanceInfo(contract.Phone, null, null));
                                        // The stored phone is shown with a +7 prefix added in
                                        // front.
                                        widgetView.SetTextViewText(Resource.Id.tvMobileBalanceNumber, "+7" + contract.Phone);
                                        SetVisibilityUp(widgetView);
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            IsAccountMobile = false;
                            string savedAccountId = CrossSettings.Current.GetValueOrDefault(widgetId.ToString(), null);
                            if (savedAccountId != null && savedAccountId == account.Id)
                            {
                                widgetView.SetTextViewText(Resource.Id.tvMobileBalance, account.Balance + " ₽");
                                widgetView.SetTextViewText(Resource.Id.tvMobileBalanceNumber, account.Id ?? String.Empty);
                                SetVisibilityUp(widgetView);
                                return;
                            }
                        }
                    }

                    // No account matches this widget's saved choice: the shared views still hold
                    // another widget's line, so the sign-in message is shown instead.
                    SetVisibiltyDown(widgetView);
                    widgetView.SetTextViewText(Resource.Id.widgetStatusMessageTextView, Constants.LogInErrorBig);
                }
                else
                {
                    // A null client or a false status is handled like a failed call.
                    SetVisibiltyDown(widgetView);
                    widgetView.SetTextViewText(Resource.Id.widgetStatusMessageTextView, Constants.ServiceNotAvailableBig);
                }
            }
            catch
            {
                SetVisibiltyDown(widgetView);
                widgetView.SetTextViewText(Resource.Id.widgetStatusMessageTextView, Constants.ServiceNotAvailableBig);
            }
        }

        // Error layout: balance views are removed, and the balance number is made Invisible so it
        // keeps its space. The message and status views are shown, and the update time is stamped
        // from the local clock in 24-hour HH:mm. Callers set the status text afterwards.
        private void SetVisibiltyDown(RemoteViews widgetView)
        {
            widgetView.SetViewVisibility(Resource.Id.tvMinutes, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.tvMobileBalance, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.tvMobileRubleSign, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.widgetBottom, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.widgetMessages, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.widgetStatusMessageTextView, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.tvMobileBalanceNumber, ViewStates.Invisible);
            widgetView.SetViewVisibility(Resource.Id.widgetUpdateTextView, ViewStates.Visible);
            widgetView.SetTextViewText(Resource.Id.widgetUpdateTextView, System.DateTime.Now.ToString("HH:mm"));
        }

        // Success layout. It depends on state set by GetClientInfo: IsAccountMobile in every case,
        // and TrafficInfo for mobile accounts. The bottom area stays Gone here as in the error
        // layout; only the message area is used.
        private void SetVisibilityUp(RemoteViews widgetView)
        {
            widgetView.SetViewVisibility(Resource.Id.tvMinutes, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.tvMobileBalance, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.tvMobileRubleSign, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.widgetBottom, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.widgetMessages, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.widgetStatusMessageTextView, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.tvMobileBalanceNumber, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.widgetUpdateTextView, ViewStates.Visible);
            widgetView.SetTextViewText(Resource.Id.widgetUpdateTextView, System.DateTime.Now.ToString("HH:mm"));

            // Wired accounts have no minute or package figures, so minutes are hidden and the
            // status line shows a fixed note that wired traffic follows the tariff plan.
            if (!IsAccountMobile)
            {
                widgetView.SetViewVisibility(Resource.Id.tvMinutes, ViewStates.Gone);
                widgetView.SetViewVisibility(Resource.Id.widgetStatusMessageTextView, ViewStates.Visible);
                widgetView.SetTextViewText(Resource.Id.widgetStatusMessageTextView, "Трафик проводных услуг согласно тарифному плану");
                return;
            }

            // Each figure and its label are filled as a pair. A null figure makes the value read
            // "по" and the label "тарифу", together "по тарифу". For example, WidgetMinutes null
            // gives "по" and "тарифу", while WidgetTraffic "512" gives "512" and "МБ".
            widgetView.SetTextViewText((Resource.Id.tvGb), TrafficInfo.WidgetTraffic ?? "по"); // интернет
            widgetView.SetTextViewText((Resource.Id.tvMin), TrafficInfo.WidgetMinutes ?? "по"); // минуты
            widgetView.SetTextViewText((Resource.Id.tvSms), TrafficInfo.WidgetSms ?? "по"); // смс

            widgetView.SetTextViewText((Resource.Id.tvGbLabel), TrafficInfo.WidgetTraffic != null ? "МБ" : "тарифу"); // интернет 
            widgetView.SetTextViewText((Resource.Id.tvMinLabel), TrafficInfo.WidgetMinutes != null ? "МИН" : "тарифу"); // минуты
            widgetView.SetTextViewText((Resource.Id.tvSmsLabel), TrafficInfo.WidgetSms != null ? "СМС" : "тарифу"); // смс
        }
    }
}
