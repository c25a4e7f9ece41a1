/*
 * Registers a user by one of three identities picked in TypePicker: account, card or mobile
 * number. Picking a type clears both input fields and sets their hints and the extra controls
 * shown; for the mobile type the user first requests an SMS code. Registering checks the e-mail,
 * the password length and the repeat locally, then sends all fields with the picked type's text to
 * ApiClient.Register and returns to the previous page on success.
 */
using System;
using System.Collections.Generic;
using Letai.Api;
using Letai.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationTypePage : ContentPage
    {
        public RegistrationTypePage()
        {
            InitializeComponent();
            // The picked text is the type ApiClient.Register switches on.
            TypePicker.ItemsSource = new List<string> { Messages.StepAccount, Messages.StepCard, Messages.StepMobile };
            TypePicker.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the hints of the two fields for the picked type: account number and code phrase,
        /// card login and password, or mobile number and SMS code.
        /// </summary>
        private void TypePicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var type = TypePicker.SelectedItem as string;
            // Only the account type links to the offices list, only the mobile type offers an SMS
            // code, and only the card secret is masked.
            OfficesLabel.IsVisible = type == Messages.StepAccount;
            GetCodeButton.IsVisible = type == Messages.StepMobile;
            SecretEntry.IsPassword = type == Messages.StepCard;
            // Clearing both fields keeps text typed for one type from being sent as another type's
            // login or secret.
            LoginEntry.Text = SecretEntry.Text = string.Empty;
            switch (type)
            {
                case Messages.StepAccount:
                    TypeInfoLabel.Text = Messages.AccountRegisterInMessage;
                    LoginEntry.Placeholder = Messages.AccountNumIn;
                    SecretEntry.Placeholder = Messages.AccountCodeIn;
                    break;
                case Messages.StepCard:
                    TypeInfoLabel.Text = Messages.CardLoginMessage;
                    LoginEntry.Placeholder = Messages.CardLoginIn;
                    SecretEntry.Placeholder = Messages.CardPasswordIn;
                    break;
                case Messages.StepMobile:
                    TypeInfoLabel.Text = Messages.MobileRegisterMessage;
                    LoginEntry.Placeholder = Messages.LoyalPhoneIn;
                    SecretEntry.Placeholder = "Код из СМС";
                    break;
            }
        }

        private async void OfficesLabel_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new OfficesPage());
        }

        private async void GetCodeButton_OnClicked(object sender, EventArgs e)
        {
            // For "+79123456789" the first '9' is at index 2, so phone becomes "9123456789";
            // spaces inside the number would be counted among the ten characters.
            string phone;
            try
            {
                // Ten digits from the first '9', the form Register sends the number in.
                phone = LoginEntry.Text.Substring(LoginEntry.Text.IndexOf('9'), 10);
            }
            catch
            {
                // Reached when the field is empty (null Text), holds no '9' (IndexOf gives -1), or
                // has fewer than ten characters from that '9' on.
                await DisplayAlert("", "Некорректный номер телефона", Messages.Ok);
                return;
            }

            // Only a null reply shows the service error; any other reply shows the notice that the
            // SMS was sent.
            if (await ApiClient.GetRegistrarionCode(phone) == null)
                await DisplayAlert("Ошибка", "Сервис временно не доступен, повторите попытку позже", Messages.Ok);
            else
                await DisplayAlert("", "На ваш номер было направлено СМС с кодом подтверждения", Messages.Ok);
        }

        private async void RegisterButton_OnClicked(object sender, EventArgs e)
        {
            // The e-mail only has to contain an '@'.
            if (EmailEntry.Text == null || !EmailEntry.Text.Contains("@"))
            {
                await DisplayAlert("", "Некорректный e-mail", Messages.Ok);
                return;
            }

            // At least eight characters are needed.
            if (PasswordEntry.Text == null || PasswordEntry.Text.Length < 8)
            {
                await DisplayAlert("", Messages.PasswordLength, Messages.Ok);
                return;
            }

            if (PasswordEntry.Text != RepeatPasswordEntry.Text)
            {
                await DisplayAlert("", "Пароли не совпадают", Messages.Ok);
                return;
            }

            // The picked type goes as its display text; login and secret go exactly as typed,
            // without the trimming done for the SMS request.
            var result = await ApiClient.Register(EmailEntry.Text, PasswordEntry.Text, TypePicker.SelectedItem as string, LoginEntry.Text, SecretEntry.Text);
            if (result != null && result.Status)
            {
                await DisplayAlert("", Messages.NotificationOnRegister, Messages.Ok);
                await Navigation.PopAsync();
            }
            else
                await DisplayAlert("Ошибка", result?.ErrorText ?? "Сервис временно не доступен, повторите попытку позже", Messages.Ok);
        }
    }
}
