using System;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvertSubscribtionPage : ContentPage
    {
        public AdvertSubscribtionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Switches the subscription of the bound ContractCommon the other way; the contract is
        /// changed only after the server accepts it.
        /// </summary>
        private async void AddButton_OnClicked(object sender, EventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;

            var on = contract.AdvertSubscribtion > 0;
            var result = await ApiClient.AddAdvertSubscribtion(on ? "off" : "on", contract.Id);
            if (result != null && result.Status)
                contract.AdvertSubscribtion = on ? 0 : 1;
            else
                await DisplayAlert("Ошибка", result?.ErrorText ?? "Сервис временно не доступен, повторите попытку позже", Messages.Ok);
        }
    }
}
