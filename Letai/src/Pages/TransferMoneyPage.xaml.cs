/*
 * Sends money from the contract passed to the constructor to a phone number. The phone and amount
 * text-changed handlers each set a validity flag and then call ActivateButton, which enables the
 * transfer button only when both flags are true. The click handler passes the phone, with "+7"
 * removed, and the raw amount text to the API, then shows the outcome in an alert.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    public partial class TransferMoneyPage : ContentPage
    {
        private readonly string _contractId;
        private bool _summValidate;
        private bool _phoneValidate;

        public TransferMoneyPage(string contractId)
        {
            InitializeComponent();
            _contractId = contractId;
        }

        private void PhoneEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Any non-empty text counts as valid, and its format is not checked.
            _phoneValidate = PhoneEntry.Text.Length > 0;
            ActivateButton();
        }

        private async void TransferButton_OnClicked(object sender, EventArgs e)
        {
            // Replace removes every "+7", so "+79991234567" becomes "9991234567".
            var phone = PhoneEntry.Text.Replace("+7", "");

            var result = await ApiClient.TransferMaoney(_contractId, phone, SummEntry.Text);
            if (result != null)
            {
                if (result.Status)
                    await DisplayAlert("Денежный перевод", "Сумма успешно переведена", Messages.Ok);
                else
                    await DisplayAlert("Ошибка", result.ErrorText, Messages.Ok);

                // The balance is refreshed after any reply, including a failed status.
                App.UpdateBalance();
            }
            else
            {
                await DisplayAlert("Ошибка", "Сервис временно не доступен, повторите попытку позже или обратитесь в техническую поддержку", Messages.Ok);
            }


        }

        private void SummEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            int summ;
            // The amount must be a whole number from 10 to 1000 inclusive, so "5" and "10.5" both
            // disable the button.
            if (int.TryParse(SummEntry.Text, out summ) && summ >= 10 && summ <= 1000)
            {
                _summValidate = true;
                ActivateButton();
            }
            else
            {
                _summValidate = false;
                ActivateButton();
            }
                
        }

        private void ActivateButton()
        {
            TransferButton.IsEnabled = _summValidate && _phoneValidate;
        }

    }
}
