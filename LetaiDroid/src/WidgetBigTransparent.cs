/*
 * Drives the large transparent home-screen widget, which shows the balance, the phone number or
 * account id, and the remaining traffic, minutes and SMS for one saved line per widget instance.
 * OnUpdate and the update branch of OnReceive go through the widget ids one at a time and await
 * LogIn for each. LogIn signs in and hands off to GetClientInfo, which fetches the client and
 * finds the account whose phone or id was saved under that widget id. GetClientInfo then switches
 * the layout with SetVisibilityUp or SetVisibiltyDown. One RemoteViews object is reused for every
 * id in a pass, so each widget gets whatever the earlier steps left in it plus its own changes.
 * Deleting or disabling a widget removes its saved choice.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Letai.Api;
using Letai.Droid;
using Letai.Droid.Helpers;
using Letai.Helpers;
using Letai.PelvitixModels;
using Plugin.Settings;
using System;
using System.Threading.Tasks;

namespace Letai.Droid
{
    /// <summary>
    /// The provider metadata resource names the XML that describes this widget to the launcher,
    /// separate from the two small widgets' providers.
    /// </summary>
    [BroadcastReceiver(Label = "Telvara")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovidertransparent")]
    public class WidgetBigTransparent : AppWidgetProvider
    {
        string _internetTraffic;

        // Holds the client last fetched by GetClientForWidget. It is overwritten on every
        // GetClientInfo call, so all widgets handled by this receiver instance share it.
        Client Client { get; set; }
        // Usage figures for the matched mobile line. GetClientInfo sets it just before
        // SetVisibilityUp, which reads it whenever IsAccountMobile is true.
        BalanceInfo TrafficInfo { get; set; }
        // Holds the type of the account GetClientInfo examined last. On a match that is the
        // matched account, and the value picks which branch SetVisibilityUp takes.
        bool IsAccountMobile { get; set; }

        // Builds one RemoteViews with the logo refresh action, then signs in and pushes the result
        // for each id in turn. Ids are awaited one after another, so the last widget waits for
        // every earlier widget's network calls.
        public override async void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            RemoteViews widgetView = BuildRemoteViews(context, appWidgetIds);

            foreach (int widgetId in appWidgetIds)
            {
                // LogIn only changes widgetView. Nothing reaches the screen until the
                // UpdateAppWidget call below.
                await LogIn(widgetView, widgetId);

                //дополнительная команда - обновление виджета
                appWidgetManager.UpdateAppWidget(widgetId, widgetView);
            }
        }

        // Inflates the layout and wires the logo to a broadcast back to this provider that carries
        // the whole id array, so a tap asks for these widgets to be refreshed.
        RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.WidgetBigTransparent);

            var intentUpdate = new Intent(context, typeof(WidgetBigTransparent));
            intentUpdate.SetAction(AppWidgetManager.ActionAppwidgetUpdate);
            intentUpdate.PutExtra(AppWidgetManager.ExtraAppwidgetId, appWidgetIds);
            // Request code 0 with UpdateCurrent means intents that differ only in extras share one
            // PendingIntent. A later call therefore replaces the id array stored by an earlier
            // one.
            PendingIntent pendingUpdate = PendingIntent.GetBroadcast(context, 0, intentUpdate, PendingIntentFlags.UpdateCurrent);

            widgetView.SetOnClickPendingIntent(Resource.Id.LinearLogo, pendingUpdate);

            return widgetView;
        }

        // Handles the delete, disable and app update actions itself. Because base.OnReceive is not
        // called, the base class does not pass these broadcasts on to OnUpdate or OnDeleted from
        // here.
        public override async void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(Constants.AppDelete) || intent.Action.Equals(Constants.AppDisabled))
            {
                // If the intent carries no single int id, the default 0 is used, and the key "0"
                // is the one removed.
                var appWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);

                // The settings key is the widget id as text; for example, id 42 uses "42".
                // GetClientInfo reads the same key to find the widget's saved phone or account id.
                CrossSettings.Current.Remove(appWidgetId.ToString()); 
            }

            if (intent.Action.Equals(Constants.AppUpdate))
            {
                // The network calls below end after OnReceive returns; the pending result keeps the
                // broadcast, and so the process, alive until the widgets are drawn.
                var pendingResult = GoAsync();
                // Lists only instances of this provider class, not those of the other widget
                // providers.
                ComponentName componentName = new ComponentName(context, Class.FromType(typeof(WidgetBigTransparent)).Name);
                var appWidgetManager = AppWidgetManager.GetInstance(context);
                int[] appWidgetIds = appWidgetManager.GetAppWidgetIds(componentName);

                // Starting layout for the pass: the sign-in block shows, the offline block is
                // hidden, and the time stays invisible but keeps its space until a result is
                // known.
                RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.WidgetBigTransparent);
                widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Gone);
                widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Visible);
                widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Invisible);

                ComponentName thisWidget = new ComponentName(context, Class.FromType(typeof(WidgetBigTransparent)).Name);
                AppWidgetManager manger = AppWidgetManager.GetInstance(context);
                Intent openAppIntent = new Intent(context, typeof(MainActivity));
                // In this pass the logo opens the main activity rather than sending the refresh
                // broadcast set in BuildRemoteViews.
                var openApp = PendingIntent.GetActivity(context, 0, openAppIntent, 0);
                widgetView.SetOnClickPendingIntent(Resource.Id.LinearLogo, openApp);

                // Pushes the sign-in state to every instance of this provider at once, before any
                // network call.
                manger.UpdateAppWidget(thisWidget, widgetView);

                // Each widget reuses widgetView, so a widget whose LogIn path touches only a few
                // views keeps the texts written for the widget before it.
                foreach (int widgetId in appWidgetIds)
                {
                    await LogIn(widgetView, widgetId);

                    // Wraps the received intent itself, so the offline refresh button resends this
                    // same broadcast with the same action and extras.
                    PendingIntent pendingUpdate = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                    widgetView.SetOnClickPendingIntent(Resource.Id.ButtonUpdateOffline, pendingUpdate);

                    //дополнительная команда - обновление виджета
                    manger.UpdateAppWidget(widgetId, widgetView);
                }

                // When the extra is missing this is 0. Only the configure screen sends a single id;
                // 0 is no widget, so it gets no extra sign-in or update.
                var savedWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);
                if (savedWidgetId != 0)
                {
                    await LogIn(widgetView, savedWidgetId);

                    // Tapping the phone area of the widget named in the intent resends this
                    // broadcast too, which refreshes it.
                    PendingIntent pendingPhoneUpdate = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                    widgetView.SetOnClickPendingIntent(Resource.Id.LinearPhoneContainer, pendingPhoneUpdate);

                    manger.UpdateAppWidget(savedWidgetId, widgetView);
                }
                // Releases the broadcast that GoAsync kept alive. It must come after the last
                // UpdateAppWidget, or the process may be stopped mid-update.
                pendingResult.Finish();
            }
        }

        // With no network, shows the offline block without a message or a new time. Otherwise
        // tries the saved login and password first, then IsAuthorizationImsi, and either success
        // leads to GetClientInfo. If both fail, it shows the offline block. Any exception from
        // these steps shows the service-unavailable message.
        async Task LogIn(RemoteViews widgetView, int appWidgetId)
        {
            try
            {
                // This branch sets visibility only. TextViewTime keeps its old text, because only
                // SetVisibiltyDown and SetVisibilityUp write the time.
                if (!ApiClient.IsNetworkAvailable)
                {
                    widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Visible);
                    widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Gone);
                    widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Visible);

                    return;
                }

                // A null response and a response with Status false both fall through to the second
                // sign-in attempt.
                var respAuth = await ApiClient.IsAuthorization(Settings.Login, Settings.Password);

                if (respAuth != null && respAuth.Status)
                {
                    await GetClientInfo(widgetView, appWidgetId);
                }
                else
                {
                    var respImsis = await ApiClient.IsAuthorizationImsi();

                    if (respImsis != null && respImsis.Status)
                    {
                        await GetClientInfo(widgetView, appWidgetId);
                    }
                    else
                    {
                        widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Visible);
                        widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Gone);
                        widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Visible);
                    }
                }
            }
            catch (System.Exception)
            {
                // Covers failures in the network check and in both sign-in calls. GetClientInfo
                // catches its own exceptions.
                SetVisibiltyDown(widgetView);
                widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableBig);
            }
        }

        // Looks up the line bound to widgetId in settings. For mobile accounts the stored value is
        // a phone number; for other accounts it is an account id. The first match wins. If nothing
        // matches, the sign-in message is shown.
        async Task GetClientInfo(RemoteViews widgetView, int widgetId)
        {
            try
            {
                // Fetched once per widget, so N widgets mean N client requests in one pass.
                Client = await ApiClient.GetClientForWidget();

                if (Client != null && Client.Status)
                {
                    foreach (var account in Client.AccountsList)
                    {
                        // Mobile accounts are matched on each contract's phone number, other
                        // accounts on the account id.
                        if (account.Type == Messages.Mobile)
                        {
                            // Set before the match test, so when the search returns, the flag
                            // describes the matched account.
                            IsAccountMobile = true;

                            foreach (var contractType in account.ContractTypesList)
                            {
                                foreach (var contract in contractType.ContractCollection)
                                {
                                    // The saved value is the same for every contract. A null
                                    // value, meaning nothing was saved for this widget, never
                                    // matches.
                                    var widgetLoginPhoneNumber = CrossSettings.Current.GetValueOrDefault<string>(widgetId.ToString(), null);

                                    if (widgetLoginPhoneNumber != null && widgetLoginPhoneNumber == contract.Phone)
                                    {
                                        // The balance is joined with a ruble sign; for example, a
                                        // balance of 250 becomes "250 ₽".
                                        widgetView.SetTextViewText(Resource.Id.TextViewBalance, account.Balance + " ₽");

                                        // Must be loaded before SetVisibilityUp, which reads
                                        // TrafficInfo for mobile accounts.
                                        TrafficInfo = await ApiClient.GetBalanceInfo(contract.Phone, null, null);
                                        
                                        // The stored digits are shown with "+7" in front.
                                        widgetView.SetTextViewText(Resource.Id.TextViewPhoneNumber, "+7" + contract.Phone);
                                        SetVisibilityUp(widgetView);
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            IsAccountMobile = false;

                            var widgetLoginContractId = CrossSettings.Current.GetValueOrDefault<string>(widgetId.ToString(), null);

                            if (widgetLoginContractId != null && widgetLoginContractId == account.Id)
                            {
                                widgetView.SetTextViewText(Resource.Id.TextViewBalance, account.Balance + " ₽");
                                // An account with no id shows an empty line instead of null.
                                widgetView.SetTextViewText(Resource.Id.TextViewPhoneNumber, account.Id ?? "");

                                SetVisibilityUp(widgetView);
                                return;
                            }
                        }
                    }

                    // No account matches this widget's saved choice: the shared views still hold
                    // another widget's line, so the sign-in message is shown instead.
                    SetVisibiltyDown(widgetView);
                    widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.LogInErrorBig);
                }
                else
                {
                    // Reached when Client is null or reports Status false, so no account list is
                    // read.
                    SetVisibiltyDown(widgetView);
                    widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableBig);
                }
            }
            catch
            {
                // Any exception, including one from GetBalanceInfo, ends in the
                // service-unavailable message.
                SetVisibiltyDown(widgetView);
                widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableBig);
            }
        }

        // Failure layout: balance, traffic block and account icon are removed, the message line is
        // shown, and the phone line becomes invisible but keeps its space. The time is stamped
        // here, and callers set the message text afterwards.
        void SetVisibiltyDown(RemoteViews widgetView)
        {
            widgetView.SetViewVisibility(Resource.Id.LinearInternetTraffic, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.TextViewBalance, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.ImageViewAccountType, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.TextViewMessageContent, ViewStates.Visible);     
            widgetView.SetViewVisibility(Resource.Id.TextViewPhoneNumber, ViewStates.Invisible);
            widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Visible);

            // Local time in 24-hour form, for example 09:05 or 21:30.
            widgetView.SetTextViewText(Resource.Id.TextViewTime, DateTime.Now.ToString("HH:mm"));
        }

        // Success layout for the matched account. Callers must already have set the balance text,
        // and for mobile accounts TrafficInfo, before calling it.
        void SetVisibilityUp(RemoteViews widgetView)
        {
            widgetView.SetViewVisibility(Resource.Id.LinearInternetTraffic, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.TextViewBalance, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.ImageViewAccountType, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.TextViewMessageContent, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.TextViewPhoneNumber, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Visible);

            widgetView.SetTextViewText(Resource.Id.TextViewTime, DateTime.Now.ToString("HH:mm"));

            // Non-mobile accounts have no usage figures, so the traffic block is hidden and a
            // fixed note about wired-service traffic fills the message line instead.
            if (!IsAccountMobile)
            {
                widgetView.SetViewVisibility(Resource.Id.LinearInternetTraffic, ViewStates.Gone);
                widgetView.SetViewVisibility(Resource.Id.TextViewMessageContent, ViewStates.Visible);
                widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, "Трафик проводных услуг согласно тарифному плану");

                return;
            }

            // A null figure shows "по" here and "тарифу" in its title below, which together read
            // "по тарифу". A non-null figure shows the value under its unit title.
            widgetView.SetTextViewText(Resource.Id.TextViewProgressCircleTraffic, TrafficInfo.WidgetTraffic ?? "по");
            widgetView.SetTextViewText(Resource.Id.TextViewProgressCircleMinutes, TrafficInfo.WidgetMinutes ?? "по");
            widgetView.SetTextViewText(Resource.Id.TextViewProgressCircleSms, TrafficInfo.WidgetSms ?? "по");

            // Each title uses the same null test as its value above, so value and title always
            // change together.
            widgetView.SetTextViewText(Resource.Id.TextViewProgressCircleTrafficTitle, TrafficInfo.WidgetTraffic != null ? "МБ":"тарифу");
            widgetView.SetTextViewText(Resource.Id.TextViewProgressCircleMinutesTitle, TrafficInfo.WidgetMinutes != null ? "МИН": "тарифу");
            widgetView.SetTextViewText(Resource.Id.TextViewProgressCircleSmsTitle, TrafficInfo.WidgetSms != null ? "СМС" : "тарифу");
        }
    }
}
