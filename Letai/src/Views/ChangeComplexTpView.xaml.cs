/*
 * Tariff section for a ContractCommon. On each binding-context change it loads tariff data for the
 * contract's account into the contract and shows any pending tariff-change request. It also lets
 * the user open TariffsPage, whose callback reads the contract cached in _contract. Cancelling a
 * request asks for confirmation, calls the API with either the requested tariff's identifiers or
 * the contract's own, and hides the request panel on success.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Letai.PelvitixModels;
using Letai.Pages;
using Letai.Api;
using Letai.Helpers;

namespace Letai.Views
{
	public partial class ChangeComplexTpView : StackLayout
    {
        /// <summary>
        /// Set only in the binding-context handler, before the API call, so it holds the bound
        /// contract even when the tariff fetch returns null.
        /// </summary>
        private ContractCommon _contract;
		public ChangeComplexTpView ()
		{
			InitializeComponent ();
		}

	    /// <summary>
	    /// Runs on every binding context change and stores the fetched tariff info in the contract.
	    /// The request panel is shown only when the response carries a RequestInfo.
	    /// </summary>
	    private async void ChangeComplexTpView_OnBindingContextChanged(object sender, EventArgs e)
	    {
	        var bindingContext = BindingContext as ContractCommon;
	        if (bindingContext == null)
	            return;
	        _contract = bindingContext;
            // A null response leaves the contract's tariff fields unchanged and the request panel
            // as it was.
            var response = await ApiClient.GetTariffInfoList(_contract.AccountId);
	        if (response == null)
		        return;
            _contract.CurrentTariff = response.CurrentTariff;
            _contract.AvailableTariffList = response.AvailableTariffList;
            _contract.RequestInfo = response.RequestInfo;
            _contract.RequestTariffInfo = response.RequestTariffInfo;
            if (_contract.RequestInfo != null)
            {
                _contract.RequestInfo.MainColor = Colors.BlueColor;
                RequestLayout.BindingContext = _contract.RequestInfo;
                RequestLayout.IsVisible = true;
            }
        }

        private async void ChangeTariffButton_OnClicked(object sender, EventArgs e)
        {
            var bindingContext = BindingContext as ContractCommon;
            if (bindingContext == null)
                return;
            var page = new TariffsPage() { BindingContext = bindingContext };
            page.ChangeTariffEvent += ChangeTariffEvent;
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// Handler for TariffsPage's event. It re-binds the request panel to the contract's current
        /// RequestInfo and copies ChangeTariffButton's visibility to it; with no request it leaves
        /// the panel alone.
        /// </summary>
        private void ChangeTariffEvent(object sender, EventArgs eventArgs)
        {
            if (_contract.RequestInfo == null)
                return;
            RequestLayout.BindingContext = _contract.RequestInfo;
            RequestLayout.IsVisible = ChangeTariffButton.IsVisible;
        }

        private async void CalcelRequestButton_OnClicked(object sender, EventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;
            // The button is disabled only while the confirmation alert is open, so a double tap
            // cannot raise a second alert.
            CalcelRequestButton.IsEnabled = false;
            var confirmed = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                                "Заявка на смену тарифного плана", "Отменить данную заявку?", "Отменить", "Нет");
            CalcelRequestButton.IsEnabled = true;
            if (!confirmed)
                return;
            ApiResponse result;
            // Complex tariff plans are cancelled using the requested tariff's Id and Types; other
            // contracts use their own Id and Type. Both calls pass the request's Id.
            if (contract.IsComplexTp)
            {
                result = await ApiClient.CloseChangeTariff(contract.RequestTariffInfo.Id, contract.RequestTariffInfo.Types, contract.RequestInfo.Id);
            }
            else
            {
                result = await ApiClient.CloseChangeTariff(contract.Id, contract.Type, contract.RequestInfo.Id);
            }
            if (result == null || !result.Status)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("",
                    "Во время выполнения запроса произошла ошибка.\nПожалуйста, повторите запрос позже...", Messages.Ok);
                return;
            }
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Заявка успешно отменена", Messages.Ok);
            // Clearing RequestInfo makes a later ChangeTariffEvent skip re-showing the cancelled
            // request.
            contract.RequestInfo = null;
            RequestLayout.IsVisible = false;
        }
    }
}
