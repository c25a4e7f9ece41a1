/*
 * Drives the small transparent widget, which shows the balance and the time of the last refresh
 * for one saved line per widget instance. A refresh walks the widget ids of this provider in
 * order: LogIn signs in, GetClientInfo fetches the client and finds the account saved under the
 * widget id, and SetVisibilityUp or SetVisibiltyDown switches the layout before the view is
 * pushed. The same RemoteViews object serves every id in a pass, so state written for one widget
 * carries into the next unless it is reset. Delete and disable broadcasts remove the widget's
 * saved choice.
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
    [BroadcastReceiver(Label = "Telvara")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovidersmalltransparent")]
    public class WidgetSmallTransparent : AppWidgetProvider
    {
        // Result of the latest GetClientForWidget call, replaced for each widget handled by this
        // receiver instance.
        Client Client { get; set; }
        bool IsAccountMobile { get; set; }

        // One RemoteViews carrying the logo refresh action is built, then each id is signed in,
        // looked up and pushed in turn. A later widget waits for all earlier widgets' calls.
        public override async void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            RemoteViews widgetView = BuildRemoteViews(context, appWidgetIds);

            foreach (int widgetId in appWidgetIds)
            {
                // Changes stay in widgetView until UpdateAppWidget sends them below.
                await LogIn(widgetView, widgetId);

                //дополнительная команда - обновление виджета
                appWidgetManager.UpdateAppWidget(widgetId, widgetView);
            }
        }

        // Inflates the transparent small layout and has the logo send an update broadcast back to
        // this provider with all ids.
        RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.WidgetSmallTransparent);

            var intentUpdate = new Intent(context, typeof(WidgetSmallTransparent));
            intentUpdate.SetAction(AppWidgetManager.ActionAppwidgetUpdate);
            intentUpdate.PutExtra(AppWidgetManager.ExtraAppwidgetId, appWidgetIds);
            // Request code 0 plus UpdateCurrent makes intents that differ only in extras share one
            // PendingIntent, whose extras the newest call replaces.
            PendingIntent pendingUpdate = PendingIntent.GetBroadcast(context, 0, intentUpdate, PendingIntentFlags.UpdateCurrent);

            widgetView.SetOnClickPendingIntent(Resource.Id.LinearLogo, pendingUpdate);

            return widgetView;
        }

        // Without a call to base.OnReceive, the base class does not dispatch these broadcasts to
        // OnUpdate or OnDeleted. The branches below do all the handling.
        public override async void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(Constants.AppDelete) || intent.Action.Equals(Constants.AppDisabled))
            {
                // 0 is used when there is no single int id, and then the key "0" is removed.
                var appWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);

                // The key is the widget id as a string, for example "5", matching what
                // GetClientInfo reads.
                CrossSettings.Current.Remove(appWidgetId.ToString());
            }

            if (intent.Action.Equals(Constants.AppUpdate))
            {
                // The network calls below end after OnReceive returns; the pending result keeps the
                // broadcast, and so the process, alive until the widgets are drawn.
                var pendingResult = GoAsync();
                ComponentName componentName = new ComponentName(context, Class.FromType(typeof(WidgetSmallTransparent)).Name);
                var appWidgetManager = AppWidgetManager.GetInstance(context);
                // Only this provider's widget ids are returned.
                int[] appWidgetIds = appWidgetManager.GetAppWidgetIds(componentName);

                // Loading state: sign-in block visible, offline block hidden, and time invisible
                // while still taking its space.
                RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.WidgetSmallTransparent);
                widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Gone);
                widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Visible);
                widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Invisible);


                ComponentName thisWidget = new ComponentName(context, Class.FromType(typeof(WidgetSmallTransparent)).Name);
                AppWidgetManager manger = AppWidgetManager.GetInstance(context);
                Intent openAppIntent = new Intent(context, typeof(MainActivity));
                // For this pass the logo launches the main activity rather than the refresh
                // broadcast.
                var openApp = PendingIntent.GetActivity(context, 0, openAppIntent, 0);
                widgetView.SetOnClickPendingIntent(Resource.Id.LinearLogo, openApp);

                // All instances of this provider show the loading state before the network work
                // begins.
                manger.UpdateAppWidget(thisWidget, widgetView);

                // widgetView is shared across iterations, so views a widget's path does not reset
                // keep the previous widget's values.
                foreach (int widgetId in appWidgetIds)
                {
                    await LogIn(widgetView, widgetId);

                    // The offline refresh button resends the very intent that was received, with
                    // its action and extras.
                    PendingIntent pendingUpdate = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                    widgetView.SetOnClickPendingIntent(Resource.Id.ButtonUpdateOffline, pendingUpdate);

                    //дополнительная команда - обновление виджета
                    manger.UpdateAppWidget(widgetId, widgetView);
                }

                // Defaults to 0 when absent. Id 0 is no widget, so it gets no extra sign-in or
                // update. Only the configure screen sends a single id.
                var savedWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);
                if (savedWidgetId != 0)
                {
                    await LogIn(widgetView, savedWidgetId);

                    // Tapping the phone area of the widget named in the intent resends this
                    // broadcast as well.
                    PendingIntent pendingPhoneUpdate = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                    widgetView.SetOnClickPendingIntent(Resource.Id.LinearPhoneContainer, pendingPhoneUpdate);

                    manger.UpdateAppWidget(savedWidgetId, widgetView);
                }
                // Finishes the broadcast opened by GoAsync. It must run after the last
                // UpdateAppWidget.
                pendingResult.Finish();
            }
        }

        // Offline: shows the offline block and leaves the message and time text as they were.
        // Online: tries the saved login and password, then IsAuthorizationImsi, and runs
        // GetClientInfo on the first success. Both failing shows the offline block, and an
        // exception shows the small service-unavailable message.
        async Task LogIn(RemoteViews widgetView, int appWidgetId)
        {
            try
            {
                if (!ApiClient.IsNetworkAvailable)
                {
                    widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Visible);
                    widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Gone);
                    widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Visible);

                    return;
                }

                // A null response is treated the same as Status false and moves on to the second
                // attempt.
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
            catch(System.Exception)
            {
                // Handles exceptions from the network check and both sign-in calls. GetClientInfo
                // catches its own.
                SetVisibiltyDown(widgetView);
                widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableSmall);
            }
        }

        // Matches the saved value for widgetId against the mobile phone numbers or non-mobile
        // account ids. The first match wins. With no match, the sign-in message is shown.
        async Task GetClientInfo(RemoteViews widgetView, int widgetId)
        {
            try
            {
                // Requested once for every widget id processed.
                Client = await ApiClient.GetClientForWidget();

                if (Client != null && Client.Status)
                {
                    foreach (var account in Client.AccountsList)
                    {
                        // Mobile accounts are searched contract by contract for the saved phone
                        // number, while other accounts are compared by id.
                        if (account.Type == Messages.Mobile)
                        {
                            foreach (var contractType in account.ContractTypesList)
                            {
                                foreach (var contract in contractType.ContractCollection)
                                {
                                    // The same saved value is read for every contract. If nothing
                                    // was saved, it is null and never matches.
                                    var widgetLoginPhoneNumber = CrossSettings.Current.GetValueOrDefault<string>(widgetId.ToString(), null);

                                    if (widgetLoginPhoneNumber != null && widgetLoginPhoneNumber == contract.Phone)
                                    {
                                        // Writes the balance with a ruble sign, for example "1200
                                        // ₽", before switching to the success layout.
                                        widgetView.SetTextViewText(Resource.Id.TextViewBalance, account.Balance + " ₽");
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

                            // The saved id must equal account.Id exactly. A null saved value never
                            // matches.
                            if (widgetLoginContractId != null && widgetLoginContractId == account.Id)
                            {
                                widgetView.SetTextViewText(Resource.Id.TextViewBalance, account.Balance + " ₽");
                                SetVisibilityUp(widgetView);
                                return;
                            }
                        }
                    }

                    // No account matches this widget's saved choice: the shared views still hold
                    // another widget's line, so the sign-in message is shown instead.
                    SetVisibiltyDown(widgetView);
                    widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.LogInErrorSmall);
                }
                else
                {
                    // No usable client (null, or Status false), so no accounts are read.
                    SetVisibiltyDown(widgetView);
                    widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableSmall);
                }
            }
            catch
            {
                // Any exception during the lookup ends in the service-unavailable message.
                SetVisibiltyDown(widgetView);
                widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableSmall);
            }
        }

        // Failure layout: hides the balance, shows the message line and stamps the time. The
        // caller then writes the message text.
        void SetVisibiltyDown(RemoteViews widgetView)
        {
            widgetView.SetViewVisibility(Resource.Id.TextViewBalance, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.TextViewMessageContent, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Visible);
            
            // Local time in 24-hour form, for example 23:15.
            widgetView.SetTextViewText(Resource.Id.TextViewTime, DateTime.Now.ToString("HH:mm"));
        }

        // Success layout. The balance text has to be written beforehand, since this method only
        // switches visibility and updates the time.
        void SetVisibilityUp(RemoteViews widgetView)
        {
            widgetView.SetViewVisibility(Resource.Id.TextViewBalance, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.TextViewMessageContent, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Visible);

            widgetView.SetTextViewText(Resource.Id.TextViewTime, DateTime.Now.ToString("HH:mm"));
        }
    }
}
