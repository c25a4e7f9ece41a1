/*
 * Lets the user request an SMS code for the bound contract's ExtraPhone and then submit that code
 * to create a recovery request through ApiClient. Each handler quietly does nothing when
 * BindingContext is not a ContractCommon, and both button handlers also stop when ExtraPhone is
 * empty. After a successful send, the send button stays disabled; only a failed send or a tap on
 * CantGetCodeButton enables it again.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class SpdRecoveryPage : ContentPage
    {
        public SpdRecoveryPage()
        {
            InitializeComponent();
        }

        private async void GetPhoneCodeButton_OnClicked(object sender, EventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;

            if (string.IsNullOrEmpty(contract.ExtraPhone))
                return;

            // Hiding the help button and disabling sending while the request runs prevents a
            // second send before the first result arrives.
            CantGetCodeButton.IsVisible = false;
            GetPhoneCodeButton.IsEnabled = false;

            var result = await ApiClient.SpdSendCode(contract.Id, contract.ExtraPhone);
            // On success the send button is left disabled, so the only way to resend is through
            // CantGetCodeButton.
            if (result.Status)
                await DisplayAlert("", "На ваш номер было направлено СМС с кодом подтверждения", Messages.Ok);
            else
            {
                await DisplayAlert("Ошибка", result.ErrorText, Messages.Ok);
                GetPhoneCodeButton.IsEnabled = true;
            }
            // The help button comes back after either outcome.
            CantGetCodeButton.IsVisible = true;
        }

        private async void CantGetCodeButton_OnClicked(object sender, EventArgs e)
        {
           await DisplayAlert("", "Компания ПАО «Примерсвязь» гарантирует доставку СМС абонентам «Пример Мобайл», но не гарантирует доставку СМС абонентам сторонних мобильных операторов. ", Messages.Ok);
           // Re-enabling here is the resend path after a successful send.
           GetPhoneCodeButton.IsEnabled = true;
        }

        private async void RecoverButton_OnClicked(object sender, EventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;

            if (string.IsNullOrEmpty(contract.ExtraPhone))
                return;

            RecoverButton.IsEnabled = false;

            // The code is sent exactly as typed; it is not checked for being empty here.
            var result = await ApiClient.SpdRecover(contract.Id, contract.ExtraPhone, PhoneCodeEntry.Text);

            // Re-enabled before the alert, whatever the result.
            RecoverButton.IsEnabled = true;

            // A null ErrorText is shown as an empty message.
            if (result.Status)
                await DisplayAlert("Заявка создана", "Данные будут высланы на номер: " + contract.ExtraPhone + ". Если этот контактный номер телефона не является Вашим, то для изменения персональных данных нужно обратиться в ближайший офис Примерсвязь. При себе необходимо иметь паспорт.", Messages.Ok);
            else 
                await DisplayAlert("", result.ErrorText ?? "", Messages.Ok);
        }

        private void PhoneCodeEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;

            // This only ever enables the button; clearing the code later does not disable it
            // again.
            if (!string.IsNullOrEmpty(PhoneCodeEntry.Text) && !string.IsNullOrEmpty(contract.ExtraPhone))
                RecoverButton.IsEnabled = true;
        }
    }
}
