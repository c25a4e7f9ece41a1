/*
 * Drives the small widget, which shows only the balance and the time of the last refresh for one
 * saved line per widget instance. OnUpdate and the update branch of OnReceive go through the
 * widget ids one at a time. LogIn signs in and calls GetClientInfo, which fetches the client,
 * finds the account whose phone or id was saved under the widget id, and switches the layout with
 * SetVisibilityUp or SetVisibiltyDown. One RemoteViews object is reused for every id in a pass, so
 * each widget starts from the state the previous one left. Deleting or disabling a widget clears
 * its saved choice.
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
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovidersmall")]
    public class WidgetSmall : AppWidgetProvider
    {
        // Holds the client from the latest GetClientForWidget call. Every widget handled by this
        // receiver instance overwrites it in turn.
        Client Client { get; set; }
        bool IsAccountMobile { get; set; }

        // Builds one RemoteViews with the logo refresh action and pushes it to each id after that
        // widget's sign-in and lookup finish. The awaits run in sequence, not in parallel.
        public override async void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            RemoteViews widgetView = BuildRemoteViews(context, appWidgetIds);

            foreach (int widgetId in appWidgetIds)
            {
                // LogIn only edits widgetView. UpdateAppWidget below is what sends it to the
                // launcher.
                await LogIn(widgetView, widgetId);

                //дополнительная команда - обновление виджета
                appWidgetManager.UpdateAppWidget(widgetId, widgetView);
            }
        }

        // Inflates the small layout and makes the logo send an update broadcast to this provider,
        // carrying the full id array.
        RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.WidgetSmall);

            var intentUpdate = new Intent(context, typeof(WidgetSmall));
            intentUpdate.SetAction(AppWidgetManager.ActionAppwidgetUpdate);
            intentUpdate.PutExtra(AppWidgetManager.ExtraAppwidgetId, appWidgetIds);
            // With request code 0 and UpdateCurrent, a later intent that differs only in extras
            // overwrites the stored id array instead of creating a second PendingIntent.
            PendingIntent pendingUpdate = PendingIntent.GetBroadcast(context, 0, intentUpdate, PendingIntentFlags.UpdateCurrent);

            widgetView.SetOnClickPendingIntent(Resource.Id.LinearLogo, pendingUpdate);

            return widgetView;
        }

        // base.OnReceive is not called, so the base class does not route these broadcasts to
        // OnUpdate or OnDeleted. Only the branches below act.
        public override async void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(Constants.AppDelete) || intent.Action.Equals(Constants.AppDisabled))
            {
                // Falls back to 0 when no single int id is present, in which case the key "0" is
                // cleared.
                var appWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);

                // The widget id as text, for example "17", is the same key GetClientInfo reads for
                // the saved phone or account id.
                CrossSettings.Current.Remove(appWidgetId.ToString());
            }

            if (intent.Action.Equals(Constants.AppUpdate))
            {
                // The network calls below end after OnReceive returns; the pending result keeps the
                // broadcast, and so the process, alive until the widgets are drawn.
                var pendingResult = GoAsync();
                ComponentName componentName = new ComponentName(context, Class.FromType(typeof(WidgetSmall)).Name);
                var appWidgetManager = AppWidgetManager.GetInstance(context);
                // Only ids belonging to this provider class are returned.
                int[] appWidgetIds = appWidgetManager.GetAppWidgetIds(componentName);

                // Loading layout: sign-in block shown, offline block hidden, and time invisible
                // but still taking its space.
                RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.WidgetSmall);
                widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Gone);
                widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Visible);
                widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Invisible);

                ComponentName thisWidget = new ComponentName(context, Class.FromType(typeof(WidgetSmall)).Name);
                AppWidgetManager manger = AppWidgetManager.GetInstance(context);
                Intent openAppIntent = new Intent(context, typeof(MainActivity));
                // During this pass the logo opens the main activity instead of the refresh
                // broadcast from BuildRemoteViews.
                var openApp = PendingIntent.GetActivity(context, 0, openAppIntent, 0);
                widgetView.SetOnClickPendingIntent(Resource.Id.LinearLogo, openApp);

                // Shows the loading state on every instance of this provider before any network
                // call starts.
                manger.UpdateAppWidget(thisWidget, widgetView);

                // widgetView carries over between widgets, so anything one widget's path does not
                // reset stays as the previous widget left it.
                foreach (int widgetId in appWidgetIds)
                {
                    await LogIn(widgetView, widgetId);

                    // The offline refresh button is bound to the received intent, so a tap repeats
                    // this exact broadcast.
                    PendingIntent pendingUpdate = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                    widgetView.SetOnClickPendingIntent(Resource.Id.ButtonUpdateOffline, pendingUpdate);

                    //дополнительная команда - обновление виджета
                    manger.UpdateAppWidget(widgetId, widgetView);
                }

                // Without the extra this is 0, which is no widget, so it gets no extra sign-in or
                // update. Only the configure screen sends a single id.
                var savedWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);
                if (savedWidgetId != 0)
                {
                    await LogIn(widgetView, savedWidgetId);

                    // The phone area of the widget named in the intent also repeats this broadcast
                    // when tapped.
                    PendingIntent pendingPhoneUpdate = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                    widgetView.SetOnClickPendingIntent(Resource.Id.LinearPhoneContainer, pendingPhoneUpdate);

                    manger.UpdateAppWidget(savedWidgetId, widgetView);
                }
                // Ends the broadcast kept open by GoAsync. It has to follow the last
                // UpdateAppWidget so the process stays alive until then.
                pendingResult.Finish();
            }
        }

        // No network shows the offline block and leaves the time text and message unchanged.
        // Otherwise the saved login and password are tried, then IsAuthorizationImsi, and either
        // success goes on to GetClientInfo. Two failures show the offline block, and an exception
        // shows the small service-unavailable message.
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

                // Both a null response and Status false lead to the second attempt.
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
                // Catches failures in the network check and the sign-in calls. GetClientInfo has
                // its own handler.
                SetVisibiltyDown(widgetView);
                widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableSmall);
            }
        }

        // Finds the account bound to widgetId: a phone number for mobile accounts, an account id
        // otherwise. The first match returns. With no match, the sign-in message is shown.
        async Task GetClientInfo(RemoteViews widgetView, int widgetId)
        {
            try
            {
                // One request per widget, so a pass over N widgets makes N client requests.
                Client = await ApiClient.GetClientForWidget();

                if (Client != null && Client.Status)
                {
                    foreach (var account in Client.AccountsList)
                    {
                        // Mobile accounts match on a contract's phone number, other account types
                        // on the account id.
                        if (account.Type == Messages.Mobile)
                        {
                            foreach (var contractType in account.ContractTypesList)
                            {
                                foreach (var contract in contractType.ContractCollection)
                                {
                                    // Read again for every contract although it does not change.
                                    // null, meaning nothing saved for this widget, matches
                                    // nothing.
                                    var widgetLoginPhoneNumber = CrossSettings.Current.GetValueOrDefault<string>(widgetId.ToString(), null);

                                    if (widgetLoginPhoneNumber != null && widgetLoginPhoneNumber == contract.Phone)
                                    {
                                        // Balance plus a ruble sign; for example, 99.5 becomes
                                        // "99.5 ₽". Only the balance is shown in this layout.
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

                            // Exact string comparison, so the saved id must equal account.Id
                            // character for character.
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
                    // Client is null or its Status is false, so the account list is not touched.
                    SetVisibiltyDown(widgetView);
                    widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableSmall);
                }
            }
            catch
            {
                // Any exception from the client request or the loop shows the service-unavailable
                // message.
                SetVisibiltyDown(widgetView);
                widgetView.SetTextViewText(Resource.Id.TextViewMessageContent, Constants.ServiceNotAvailableSmall);
            }
        }

        // Failure layout: the balance is removed, the message line is shown, and the time is
        // stamped. Callers write the message text afterwards.
        void SetVisibiltyDown(RemoteViews widgetView)
        {
            widgetView.SetViewVisibility(Resource.Id.TextViewBalance, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.LinearOffline, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.LinearLogIn, ViewStates.Gone);
            widgetView.SetViewVisibility(Resource.Id.TextViewMessageContent, ViewStates.Visible);
            widgetView.SetViewVisibility(Resource.Id.TextViewTime, ViewStates.Visible);

            // 24-hour local time, for example 08:40.
            widgetView.SetTextViewText(Resource.Id.TextViewTime, DateTime.Now.ToString("HH:mm"));
        }

        // Success layout. The caller must already have written the balance text, since this method
        // only changes visibility and the time.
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
