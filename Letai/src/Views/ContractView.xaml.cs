/*
 * Shows a contract bound as a ContractCommon. When the binding changes, it hides the current
 * tariff element for complex tariff plans. The change button fetches tariff data by contract id,
 * tariff id and city, and stores it on the contract. It then opens a TariffsPage bound to that
 * same contract.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Letai.PelvitixModels;
using Letai.Api;
using Letai.Pages;

namespace Letai.Views
{
	public partial class ContractView : ContentView
	{
	    public string TypeName { get; set; }
        public ContractView ()
		{
			InitializeComponent ();
		}

	    private void ContractView_OnBindingContextChanged_OnBindingContextChanged(object sender, 
	                                                                              EventArgs e)
	    {
	        var bindingContext = BindingContext as ContractCommon;
	        if (bindingContext == null)
	            return;
            // CurrentTariff is a XAML-named element. The null check covers the handler running
            // before it is assigned. The current tariff is hidden for complex tariff plans.
            if (CurrentTariff != null)
            {
                CurrentTariff.IsVisible = !bindingContext.IsComplexTp;
            }
	    }

	    private async void ChangeTariffButton_OnClicked(object sender, EventArgs e)
	    {
	        var contract = BindingContext as ContractCommon;
	        if (contract == null)
	            return;
	        // This overload takes the contract id, tariff id and city, while ChangeComplexTpView
	        // fetches by account id alone.
	        var tariffList = await ApiClient.GetTariffInfoList(contract.Id, contract.TariffId, contract.City);
	        // A null response leaves the contract unchanged and opens no page.
	        if (tariffList == null)
	            return;
	        contract.CurrentTariff = tariffList.CurrentTariff;
	        contract.AvailableTariffList = tariffList.AvailableTariffList;
	        contract.RequestInfo = tariffList.RequestInfo;
	        contract.RequestTariffInfo = tariffList.RequestTariffInfo;
	        // The page is bound to the same contract instance that was just updated, not to a
	        // copy.
	        await Navigation.PushAsync(new TariffsPage { BindingContext = contract });
	    }
    }
}
