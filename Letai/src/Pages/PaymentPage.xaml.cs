/*
 * Collects an email and amount for an account and pushes the cart page with them. The one-argument
 * constructor prefills the email from a login containing '@', or from stored push values when the
 * push page is "pay". The other constructor takes both values directly.
 */
using Letai.Helpers;

using Plugin.Settings;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    public partial class PaymentPage : ContentPage
    {
        public string AccountId { get; set; }
        public PaymentPage(string accountId)
        {
            InitializeComponent();
            AccountId = accountId;
            EmailEntry.Text = Settings.Login.Contains("@") ? Settings.Login : string.Empty;
            if (CrossSettings.Current.GetValueOrDefault("pushPage", null) == "pay")
            {
                EmailEntry.Text = CrossSettings.Current.GetValueOrDefault("pushPayEmail", null);
                PayEntry.Text = CrossSettings.Current.GetValueOrDefault("pushPayAmmount", null);
            }
            // These keys are removed whether or not the page was "pay", so push values prefill at
            // most one visit.
            CrossSettings.Current.Remove("pushPage");
            CrossSettings.Current.Remove("pushPayEmail");
            CrossSettings.Current.Remove("pushPayAmmount");
            CrossSettings.Current.Remove("pushAccountId");
        }

        public PaymentPage(string accountId, string ammount, string email)
        {
            InitializeComponent();
            AccountId = accountId;
            EmailEntry.Text = email;
            PayEntry.Text = ammount;
        }

        void PayEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // A null Text makes the length null, and null > 0 is false, so the button stays
            // disabled until both fields have text.
            PaymentButton.IsEnabled = PayEntry.Text?.Length > 0 && EmailEntry.Text?.Length > 0;
        }

        async void PaymentButton_OnClicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new PaymentCartPage(AccountId, EmailEntry.Text, PayEntry.Text));
        }

        async void СonditionsLabel_OnTapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new PaymentСonditionsPage());
        }
    }
}
