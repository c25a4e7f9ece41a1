/*
 * Runs the setup screen for a big transparent widget, where the user chooses which account or
 * phone number it displays. OnCreate presets a cancelled result, checks the widget id and awaits
 * LogIn. LogIn tries stored login and password, falls back to IMSI login, and then calls
 * GetClientInfo to fill the spinner. The OK handler, attached only after login finishes, stores
 * the choice keyed by widget id, broadcasts an update to WidgetBigTransparent and closes the
 * screen. It reports Ok only when something was stored.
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
    [Activity(Label = "Настройки виджета", Name = "garvoza.letai.ConfigureActivityBigTransparent")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_CONFIGURE" })]
    internal class ConfigureActivityBigTransparent : Activity
    {
        // Flips to true once a choice is stored and never resets, so the Ok result is returned
        // only after a successful save.
        private bool _endResult;
        private Client Client { get; set; }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The host removes a widget whose configuration ends cancelled, so this default covers
            // every early exit.
            this.SetResult(Result.Canceled);

            SetContentView(Resource.Layout.configureLayout);
            View okButton = this.FindViewById(Resource.Id.okButton);
            TextView errorText = (TextView)FindViewById(Resource.Id.widgetErrorText);
            Spinner spinner = (Spinner)FindViewById(Resource.Id.spinnerAccounts);
            ProgressBar progressBar = (ProgressBar)FindViewById(Resource.Id.widgetProgressBar);
            spinner.Visibility = ViewStates.Invisible;
            // GetIntExtra returns 0 without the extra, and 0 is the invalid widget id, so the
            // screen closes at once.
            int widgetId = this.Intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);

            if (widgetId == 0)
            {
                this.Finish();
                return;
            }

            // The OK handler is attached only after this await, so presses made while login and
            // loading run do nothing.
            await LogIn(errorText, spinner, progressBar);

            okButton.Click += (object sender, EventArgs e) =>
            {
                string account = null;
                // A hidden spinner means the list never loaded or an error replaced it; a visible
                // one can still lack a selected item.
                if (spinner.Visibility == ViewStates.Visible && spinner.SelectedItem != null)
                {
                    account = spinner.SelectedItem.ToString();
                }

                if (account != null)
                {
                    // Stored under the widget id as a string; widget 7 uses key "7", so separate
                    // widgets keep separate choices.
                    CrossSettings.Current.AddOrUpdateValue(widgetId.ToString(), account);
                    _endResult = true;
                }

                // The update goes out whether or not a choice was stored, and it is addressed to
                // this widget id alone.
                Intent updateWidget = new Intent(Constants.AppUpdate, null, this, typeof(WidgetBigTransparent));
                updateWidget.PutExtra(AppWidgetManager.ExtraAppwidgetId, widgetId);
                this.SendBroadcast(updateWidget);

                Intent result = new Intent();
                result.PutExtra(AppWidgetManager.ExtraAppwidgetId, widgetId);
                if (this._endResult)
                    this.SetResult(Result.Ok, result);
                this.Finish();
            };
        }

        // Two login attempts run in order, and a success on either leads to the same account
        // loading; every other outcome hides the progress bar and shows a message.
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
                // Handles exceptions from the network check or either login request.
                spinner.Visibility = ViewStates.Invisible;
                errorText.SetText(Constants.ServiceNotAvailableBig, TextView.BufferType.Normal);
                progressBar.Visibility = ViewStates.Invisible;
            }
        }

        // Turns the client's accounts into spinner entries. Mobile-type accounts contribute every
        // contract phone across their contract types, while other accounts contribute their id.
        // For example, an account with id A followed by a mobile account with phones P1 and P2
        // yields A, P1, P2.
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

                    // An empty list leaves the progress bar showing and the spinner hidden, so OK
                    // stores nothing.
                    if (accountList.Count != 0)
                    {
                        var arrayAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, accountList);
                        arrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner.Adapter = arrayAdapter;

                        // Gone removes the progress bar from layout, whereas the error paths only
                        // make it Invisible.
                        progressBar.Visibility = ViewStates.Gone;
                        errorText.SetText($"Выберите лицевой счёт или мобильный номер для отображения:", TextView.BufferType.Normal);
                        spinner.Visibility = ViewStates.Visible;
                    }

                    return;
                }

                // Reached when the request returns null or reports a false Status.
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
