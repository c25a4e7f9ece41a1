/*
 * Runs the screen Android opens when a big widget is placed, letting the user choose which account
 * or phone number that widget shows. OnCreate marks the result as cancelled, reads the widget id
 * and awaits LogIn. LogIn tries stored credentials, then IMSI login, and after either succeeds
 * GetClientInfo fills the spinner. Only after that await is the OK handler attached. It saves the
 * choice under the widget id, broadcasts an update to WidgetBig and finishes, returning Ok only if
 * a choice was saved.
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
    [Activity(Label = "Настройки виджета", Name = "garvoza.letai.ConfigureActivityBig")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_CONFIGURE" })]
    internal class ConfigureActivityBig : Activity
    {
        // Becomes true once a choice is saved and stays true for the activity's life; it decides
        // whether Ok replaces the Canceled result.
        private bool _endResult;
        private Client Client { get; set; }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With Canceled set first, any exit before a saved choice, including the early finish
            // below or the back button, tells the host that the widget was not configured.
            this.SetResult(Result.Canceled);

            SetContentView(Resource.Layout.configureLayout);
            View okButton = this.FindViewById(Resource.Id.okButton);
            TextView errorText = (TextView)FindViewById(Resource.Id.widgetErrorText);
            Spinner spinner = (Spinner)FindViewById(Resource.Id.spinnerAccounts);
            ProgressBar progressBar = (ProgressBar)FindViewById(Resource.Id.widgetProgressBar);
            spinner.Visibility = ViewStates.Invisible;
            // The extra defaults to 0 when it is absent, and 0 is the platform's invalid widget
            // id.
            int widgetId = this.Intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0);

            if (widgetId == 0)
            {
                this.Finish();
                return;
            }

            // The click handler is attached only after this await, so OK presses made during login
            // and loading are not handled.
            await LogIn(errorText, spinner, progressBar);

            okButton.Click += (object sender, EventArgs e) =>
            {
                string account = null;
                // The spinner becomes visible only after a non-empty list is loaded, so this check
                // tells a real choice from none.
                if (spinner.Visibility == ViewStates.Visible && spinner.SelectedItem != null)
                {
                    account = spinner.SelectedItem.ToString();
                }

                if (account != null)
                {
                    // The key is the widget id as text; for example, widget 42 stores its choice
                    // under "42", so each placed widget keeps its own choice.
                    CrossSettings.Current.AddOrUpdateValue(widgetId.ToString(), account);
                    _endResult = true;
                }

                // Sent even when nothing was chosen; the id extra limits the redraw to this
                // widget.
                Intent updateWidget = new Intent(Constants.AppUpdate, null, this, typeof(WidgetBig));
                updateWidget.PutExtra(AppWidgetManager.ExtraAppwidgetId, widgetId);
                this.SendBroadcast(updateWidget);

                Intent result = new Intent();
                result.PutExtra(AppWidgetManager.ExtraAppwidgetId, widgetId);
                if (this._endResult)
                    this.SetResult(Result.Ok, result);
                this.Finish();
            };
        }

        // Each path that ends without loading the list hides the progress bar and leaves a message
        // in errorText.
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
                // Catches exceptions from the network check or from either login call.
                spinner.Visibility = ViewStates.Invisible;
                errorText.SetText(Constants.ServiceNotAvailableBig, TextView.BufferType.Normal);
                progressBar.Visibility = ViewStates.Invisible;
            }
        }

        // Flattens the client's accounts into spinner entries. A mobile-type account adds the
        // phone of every contract in every contract type, and any other account adds its own id.
        // For example, a mobile account with phones P1 and P2 followed by an account with id A
        // gives P1, P2, A.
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

                    // When the list is empty, the screen stays as it is: the progress bar keeps
                    // showing and OK saves nothing.
                    if (accountList.Count != 0)
                    {
                        var arrayAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, accountList);
                        arrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner.Adapter = arrayAdapter;

                        // Gone frees the progress bar's layout space, unlike the Invisible used on
                        // error paths.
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
