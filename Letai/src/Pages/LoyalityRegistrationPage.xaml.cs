/*
 * Handles loyalty-program registration: checks the e-mail and phone entries, reduces the phone to
 * ten digits, and calls ApiClient.LoyalityRegistration. On success it fetches the loyalty account
 * and swaps itself for LoyalityMainPage in the navigation stack. The focus handlers fake
 * placeholder text: an empty entry shows Messages.EmailIn or Messages.LoyalPhoneIn in gray. The
 * button handler treats those texts as empty input.
 */
using System;
using System.Text.RegularExpressions;
using Letai.Api;
using Letai.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Letai.PelvitixModels;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyalityRegistrationPage
    {
        /// <summary>
        /// This client is attached to the fetched loyalty account only when its AccountsList is
        /// non-null.
        /// </summary>
        private readonly Client _client;

        public LoyalityRegistrationPage(Client client)
        {
            _client = client;

            InitializeComponent();
        }

        /// <summary>
        /// Each validation step shows an alert and returns before any API call is made.
        /// </summary>
        private async void Button_OnClicked(object sender, EventArgs e)
        {
            // The entries hold the placeholder texts while unfocused and empty, so those texts
            // count as missing input.
            if (EmailEntry.Text == null || PhoneEntry.Text == null || EmailEntry.Text == Messages.EmailIn || PhoneEntry.Text == Messages.LoyalPhoneIn)
            {
                await DisplayAlert("", "Пожалуйста, введите e-mail и телефон", Messages.Ok);
                return;
            }

            // The only e-mail check is that the text contains an '@'.
            if (!EmailEntry.Text.Contains("@"))
            {
                await DisplayAlert("", "Некорректный e-mail", Messages.Ok);
                return;
            }        

            if (PhoneEntry.Text == null)
            {
                return;
            } 

            string phone;
            try
            {
                // All non-digits are stripped, then ten digits are taken starting at the first
                // '9'. For example, "+7 (912) 345-67-89" becomes "79123456789", '9' is at index 1,
                // and the result is "9123456789". With no '9', IndexOf returns -1 and Substring
                // throws. Fewer than ten digits from the '9' onward also throws. Both cases land
                // in the catch.
                phone = Regex.Replace(PhoneEntry.Text, @"\D", "");
                var index = phone.IndexOf('9');
                phone = phone.Substring(index, 10);
            }
            catch
            {
                await DisplayAlert("", "Некорректный номер телефона", Messages.Ok);
                return;
            }

            // A false Status falls through to the error alert at the end of the method.
            var loyalityRegistrationResponse = await ApiClient.LoyalityRegistration(EmailEntry.Text, phone);

            if (loyalityRegistrationResponse.Status)
            {
                await DisplayAlert("", "Регистрация прошла успешно", Messages.Ok);
                var loyalityAccount = await ApiClient.LoyalityGetAccount();

                // Registration has already succeeded here, so a failed account fetch simply
                // returns to the previous page.
                if (loyalityAccount == null || !loyalityAccount.Status)
                {
                    await Navigation.PopAsync();
                    return;
                }

                // если мы пришли сюда из покупки карты, то нужно вернуть ставшего теперь лояльным клиента в LoyalityMainPage
                if (_client.AccountsList != null)
                {
                    loyalityAccount.Client = _client;
                }

                // Puts LoyalityMainPage under this page and pops this one, so going back from
                // LoyalityMainPage does not return to the registration form (a popped page can no
                // longer push).
                Navigation.InsertPageBefore(new LoyalityMainPage
                {
                    BindingContext = loyalityAccount
                }, this);
                await Navigation.PopAsync();

                return;
            }

            await DisplayAlert("Ошибка", "Не удалось зарегистрироваться, для подробной информации, пожалуйста, обратитесь в техническую поддержку", Messages.Ok);
        }

        /// <summary>
        /// The placeholder is cleared only when the text equals it exactly, so anything the user
        /// typed is kept.
        /// </summary>
        private void EmailEntry_OnFocused(object sender, FocusEventArgs e)
        {
            if (!(sender is Entry entry))
            {
                return;
            }

            if (entry.Text != Messages.EmailIn)
            {
                return;
            }

            entry.Text = string.Empty;
            entry.TextColor = Colors.BlackColor;
        }

        private void PhoneEntry_OnFocused(object sender, FocusEventArgs e)
        {
            if (!(sender is Entry entry))
            {
                return;
            }

            if (entry.Text != Messages.LoyalPhoneIn)
            {
                return;
            }

            entry.Text = string.Empty;
            entry.TextColor = Colors.BlackColor;
        }

        /// <summary>
        /// The placeholder is restored only for exactly empty text. A null Text is left null, and
        /// the button handler still rejects it as missing.
        /// </summary>
        private void PhoneEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            if (!(sender is Entry entry))
            {
                return;
            }

            if (entry.Text != string.Empty)
            {
                return;
            }

            entry.Text = Messages.LoyalPhoneIn;
            entry.TextColor = Colors.GrayColor;
        }

        private void EmailEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            if (!(sender is Entry entry))
            {
                return;
            }

            if (entry.Text != string.Empty)
            {
                return;
            }

            entry.Text = Messages.EmailIn;
            entry.TextColor = Colors.GrayColor;
        }
    }
}
