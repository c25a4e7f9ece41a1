/*
 * Loads the allowed minimum and maximum of a claimed payment for an account, shows them, and lets
 * the user submit an amount. The constructor starts the load without awaiting it; the text handler
 * enables the button only for amounts inside that range, and the click handler sends the amount,
 * reports the outcome in an alert and refreshes the balance.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Xamarin.Forms;

namespace Letai.Pages
{
	public partial class ClaimedPayment : ContentPage
	{
	    readonly string _accountId;

	    public ClaimedPayment (string accountId)
		{
			InitializeComponent ();
            _accountId = accountId;
		    // Not awaited, so the page appears before the limits arrive.
		    ClaimedPaymentValue(accountId);
		}

        private async void ClaimedPaymentValue(string accountId)
        {
            var result = await ApiClient.GetClaimedPayment(accountId);
            if (result == null)
                return;
            MinValueSpan.Text = result.MinPay.ToString();
            MaxValueSpan.Text = result.MaxPay.ToString();
            // A nonzero Result still shows the returned limits alongside the message.
            if (result.Result != 0)
                ErrorMessageLabel.Text = result.Message;
        }

        private async void ClaimedPaymentButton_OnClicked(object sender, EventArgs e)
        {
            ClaimedPaymentButton.IsEnabled = false;
            var result = await ApiClient.SetClaimedPayment(_accountId, ClaimedEntry.Text);
            if (result != null)
            {
                if(result.Status)
                    await App.Current.MainPage.DisplayAlert("", "Обещанный платеж успешно получен", Messages.Ok);
                else
                    await App.Current.MainPage.DisplayAlert("Ошибка", result.ErrorText, Messages.Ok);
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("Ошибка","Пожалуйста повторите запрос позже..." ,Messages.Ok);
            }
            // Re-enabled after every outcome, whatever the entry now holds.
            ClaimedPaymentButton.IsEnabled = true;
            App.UpdateBalance();
        }

        private void ClaimedEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (entry != null)
            {
                int amount;
                if (int.TryParse(entry.Text, out amount))
                {
                    // The lower bound is exclusive: with limits 100 and 500, 100 disables the
                    // button while 101 and 500 enable it; unparsable text leaves it unchanged.
                    ClaimedPaymentButton.IsEnabled = amount > int.Parse(MinValueSpan.Text) &&
                                                     amount <= int.Parse(MaxValueSpan.Text);
                }
            }
        }
    }
}
