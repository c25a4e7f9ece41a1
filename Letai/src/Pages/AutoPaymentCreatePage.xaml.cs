/*
 * Sends a payment for the bound AutoPaymentTemplate with the sum typed in SumEntry, and reports
 * the server's answer in an alert on the main page.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class AutoPaymentCreatePage : ContentPage
    {
        public AutoPaymentCreatePage()
        {
            InitializeComponent();
        }

        private async void PayButton_OnClicked(object sender, EventArgs e)
        {
            var template = BindingContext as AutoPaymentTemplate;
            if (template == null) return;

            // Held off until the reply arrives, so a second tap cannot send another payment
            // meanwhile.
            PayButton.IsEnabled = false;

            var result = await ApiClient.CreateAutoPaymentFromTemplate(template.Id, SumEntry.Text);
            // A null result means no answer at all; a false Status carries the server's ErrorText.
            if (result != null && result.Status)
                await Application.Current.MainPage.DisplayAlert("", "Платёж по автоплатежу создан", Messages.Ok);
            else await Application.Current.MainPage.DisplayAlert("Ошибка", result == null
                ? "Пожалуйста повторите запрос позже..." : result.ErrorText, Messages.Ok);

            PayButton.IsEnabled = true;
        }
    }
}
