/*
 * Builds a payment gateway address from the account, email and amount, loads it into a web view,
 * and swaps the loading indicator for the view once a navigation completes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{

    public partial class PaymentCartPage : ContentPage
    {

        public PaymentCartPage(string accountId, string email, string payValue)
        {
            InitializeComponent();
            // Each value is URL-escaped, and null becomes empty, so an email containing '+' or '&'
            // stays intact. The base address comes from the environment variable when it is set.
            var url = (Environment.GetEnvironmentVariable("LETAI_PAYMENT_GATEWAY") ?? "http://payments.example") + "/payment/call_script_mobile?account=" + Uri.EscapeDataString(accountId ?? string.Empty)
                + "&prv_id=1&client_email=" + Uri.EscapeDataString(email ?? string.Empty)
                + "&sum=" + Uri.EscapeDataString(payValue ?? string.Empty);
            // Subscribing before setting Source ensures the first load is observed.
            CartWebView.Navigated += CartWebViewOnNavigated;
            CartWebView.Source = url;
        }

        private void CartWebViewOnNavigated(object sender, WebNavigatedEventArgs webNavigatedEventArgs)
        {
            Indicator.IsRunning = false;
            Indicator.IsVisible = false;
            CartWebView.IsVisible = true;
        }
    }
}
