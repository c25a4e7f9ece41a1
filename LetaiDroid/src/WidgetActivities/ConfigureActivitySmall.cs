/*
 * Runs the configuration screen for a small widget, where the user picks the account or phone
 * number it will show. OnCreate presets a cancelled result, reads the widget id and awaits LogIn.
 * LogIn authenticates with saved credentials or else by IMSI, and then GetClientInfo loads the
 * spinner entries. The OK handler is attached only once that finishes. It saves the selection
 * under the widget id, sends an update broadcast to WidgetSmall and finishes, returning Ok only if
 * a selection was saved.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Letai.Api;
using Letai.Droid.Helpers;
using Letai.Helpers;
using Letai.PelvitixModels;
using Plugin.Settings;
using System;
using System.Collections;
using System.Threading.Tasks;

namespace Letai.Droid.WidgetActivities
{
    [Activity(Label = "Настройки виджета", Name = "garvoza.letai.ConfigureActivitySmall")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_CONFIGURE" })]
    internal class ConfigureActivitySmall : Activity
    {
        // Once set, it stays set; it marks that a selection was saved, so the result can switch
        // from Canceled to Ok.
        private bool _endResult;
        private Client Client { get; set; }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Presetting Canceled covers leaving the screen before a selection is saved, so the
            // host drops the unconfigured widget.
            this.SetResult(Result.Canceled);

            SetContentView(Resource.Layout.configureLayout);
            View okButton = this.FindViewById(Resource.Id.okButton);
            TextView errorText = (TextView)FindViewById(Resource.Id.widgetErrorText);
            Spinner spinner = (Spinner)FindViewById(Resource.Id.spinnerAccounts);
            ProgressBar progressBar = (ProgressBar)FindViewById(Resource.Id.widgetProgressBar);
            spinner.Visibility = ViewStates.Invisible;
            // 0 is both the default here and the invalid widget id, so a missing extra ends the
            // activity.
            int widgetId = this.Intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);

            if (widgetId == 0)
            {
                this.Finish();
                return;
            }

            // Until this await completes, the OK button has no handler.
            await LogIn(errorText, spinner, progressBar);

            okButton.Click += (object sender, EventArgs e) =>
            {
                string account = null;
                // The spinner is visible only after a non-empty list is loaded, and it may still
                // have no selected item.
                if (spinner.Visibility == ViewStates.Visible && spinner.SelectedItem != null)
                {
                    account = spinner.SelectedItem.ToString();
                }

                if (account != null)
                {
                    // The widget id in text form is the key; widget 15 stores its selection as
                    // "15", so instances stay independent.
                    CrossSettings.Current.AddOrUpdateValue(widgetId.ToString(), account);
                    _endResult = true;
                }

                // The update is broadcast even without a selection, and it names only this widget
                // id.
                Intent updateWidget = new Intent(Constants.AppUpdate, null, this, typeof(WidgetSmall));
                updateWidget.PutExtra(AppWidgetManager.ExtraAppwidgetId, widgetId);
                this.SendBroadcast(updateWidget);

                Intent result = new Intent();
                result.PutExtra(AppWidgetManager.ExtraAppwidgetId, widgetId);
                if (this._endResult)
                    this.SetResult(Result.Ok, result);
                this.Finish();
            };
        }

        // Credential login comes first and IMSI login second, and either success leads to
        // GetClientInfo. Running out of options or having no network leaves a message and a hidden
        // progress bar.
        private async Task LogIn(TextView errorText, Spinner spinner, ProgressBar progressBar)
        {
            try
            {
                if (!ApiClient.IsNetworkAvailable)
                {
                    errorText.SetText(Constants.NoConnectionErrorBig, TextView.BufferType.Normal);
                    progressBar.Visibility = ViewStates.Invisible;
                    return;
                }

                ApiAuth authorization = await ApiClient.IsAuthorization(Settings.Login, Settings.Password);
                if (authorization != null && authorization.Status)
                {
                    await GetClientInfo(errorText, spinner, progressBar);
                    return;
                }

                ApiAuthImsi authorizationImsi = await ApiClient.IsAuthorizationImsi();
                if (authorizationImsi != null && authorizationImsi.Status)
                {
                    await GetClientInfo(errorText, spinner, progressBar);
                    return;
                }

                errorText.SetText(Constants.LogInErrorBig, TextView.BufferType.Normal);
                progressBar.Visibility = ViewStates.Invisible;
            }
            catch (Exception)
            {
                // Handles exceptions thrown by the network check or by either login call.
                spinner.Visibility = ViewStates.Invisible;
                errorText.SetText(Constants.ServiceNotAvailableBig, TextView.BufferType.Normal);
                progressBar.Visibility = ViewStates.Invisible;
            }
        }

        // Builds spinner entries from the client's accounts. A mobile-type account yields the
        // phone of each contract in each contract type, and any other account yields its id. For
        // example, mobile phones P1 and P2 then account A give P1, P2, A.
        private async Task GetClientInfo(TextView errorText, Spinner spinner, ProgressBar progressBar)
        {
            try
            {
                ArrayList accountList = new ArrayList();
                Client = await ApiClient.GetClientForWidget();
                if (Client != null && Client.Status)
                {
                    foreach (Account account in Client.AccountsList)
                    {
                        if (account.Type == Messages.Mobile)
                        {
                            foreach (var itemContractType in account.ContractTypesList)
                            {
                                foreach (var itemContractCommon in itemContractType.ContractCollection)
                                {
                                    accountList.Add(itemContractCommon.Phone);
                                }
                            }
                        }
                        else
                        {
                            accountList.Add(account.Id);
                        }
                    }

                    // With no entries, the screen stays in its loading state and OK saves nothing.
                    if (accountList.Count != 0)
                    {
                        var arrayAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, accountList);
                        arrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner.Adapter = arrayAdapter;

                        // Gone rather than Invisible lets the progress bar give up its space; the
                        // error paths only hide it.
                        progressBar.Visibility = ViewStates.Gone;
                        errorText.SetText($"Выберите лицевой счёт или мобильный номер для отображения:", TextView.BufferType.Normal);
                        spinner.Visibility = ViewStates.Visible;
                    }

                    return;
                }
                
                // Reached when the request returns null or a false Status.
                spinner.Visibility = ViewStates.Invisible;
                errorText.SetText(Constants.ServiceNotAvailableBig, TextView.BufferType.Normal);
                progressBar.Visibility = ViewStates.Invisible;

            }
            catch
            {
                spinner.Visibility = ViewStates.Invisible;
                errorText.SetText(Constants.ServiceNotAvailableBig, TextView.BufferType.Normal);
                progressBar.Visibility = ViewStates.Invisible;
            }
        }
    }
}
