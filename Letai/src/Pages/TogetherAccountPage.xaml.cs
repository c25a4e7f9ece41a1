/*
 * Links an account id typed by the user to the bound contract through
 * ApiClient.AddTogetherAccount. On success the id is stored on the contract and the page closes;
 * on failure the API's error text is shown.
 */
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class TogetherAccountPage : ContentPage
    {
        public TogetherAccountPage()
        {
            InitializeComponent();
        }

        private async void TogetherAccountAddButton_OnClicked(object sender, System.EventArgs e)
        {
            var contractInfo = BindingContext as ContractCommon;
            if (contractInfo == null)
                return;

            var apiResponse = await ApiClient.AddTogetherAccount(AccountIdEntry.Text, contractInfo.Id);

            if (apiResponse.Status)
            {
                // Stored only after the server accepts it, so the page popped back to sees the new
                // id.
                contractInfo.TogetherAccountId = AccountIdEntry.Text;
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Вместе выгодно", "Ошибка при подключении услуги\n" + apiResponse.ErrorText, Messages.Ok);
            }
        }

        private void AccountIdEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (entry == null)
                return;
            // Any non-empty text enables the button; the text gets no other check.
            TogetherAccountAddButton.IsEnabled = entry.Text.Length > 0;
        }
    }
}
