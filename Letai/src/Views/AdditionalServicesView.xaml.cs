/*
 * Shows a row of actions for one contract, with the contract taken from BindingContext. Each click
 * handler casts the context to ContractCommon and returns silently if that fails. Otherwise it
 * pushes a page onto this view's Navigation and hands the contract, or data loaded for it, to that
 * page. The context-changed handler shows or hides the type-specific rows. It compares the
 * contract's Type with Messages constants, so rebinding to another contract updates the visible
 * actions.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Letai.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Views {
    public partial class AdditionalServicesView {
        public AdditionalServicesView() {
            InitializeComponent();

            // On iOS four buttons get a fixed width request of 50, while other platforms keep the
            // width set in the XAML layout.
            if (Device.RuntimePlatform == Device.iOS) {
                BlockSimButton.WidthRequest = 50;
                DetailButton.WidthRequest = 50;
                AutoPaymentButton.WidthRequest = 50;
                SpdRecoveryButton.WidthRequest = 50;
            }
        }

        private async void BlockSimButton_OnClicked(object sender, EventArgs e) {
            // Every handler starts with this cast, so a missing or differently typed context turns
            // the click into a no-op.
            var contract = BindingContext as ContractCommon;
            if (contract == null) return;

            await Navigation.PushAsync(new BlockSimPage {BindingContext = contract});
        }

        private async void DetailButton_OnClicked(object sender, EventArgs e) {
            var contract = BindingContext as ContractCommon;
            if (contract == null) return;

            await Navigation.PushAsync(new DetalizationPage {BindingContext = contract});
        }

        private void AdditionalServicesView_OnBindingContextChanged(object sender, EventArgs e) {
            var contract = BindingContext as ContractCommon;
            if (contract == null) return;

            // The block-SIM row, its separator and the transfer button are tied to the same mobile
            // check, so they always appear and disappear together.
            BlockSimLayout.IsVisible = contract.Type == Messages.Mobile;
            WHEREisSEPARATOR.IsVisible = contract.Type == Messages.Mobile;

            // Visibility is recomputed on each context change, so switching to a non-internet
            // contract hides speed restoration again.
            SpdRecoveryLayout.IsVisible = false;
            SpdRecoveryLayout.IsVisible = contract.Type == Messages.InternetType;
            TransferMoneyButton.IsVisible = contract.Type == Messages.Mobile;
        }

        private async void AutoPaymentButton_OnClicked(object sender, EventArgs e) {
            var contract = BindingContext as ContractCommon;
            if (contract == null) return;

            // The auto-payment list is loaded before navigating. A null reply or a false Status
            // leaves the user on this view without any message.
            var list = await ApiClient.AutoPaymentList(contract.AccountId);
            if (list == null || !list.Status) return;

            // The contract's account id is copied onto the loaded list so the auto-payment page
            // gets the sender account along with the list.
            list.SenderAccountId = contract.AccountId;
            await Navigation.PushAsync(new AutoPaymentPage {BindingContext = list});
        }

        private async void SpdRecoveryButton_OnClicked(object sender, EventArgs e) {
            var contract = BindingContext as ContractCommon;
            if (contract == null) return;

            var resphone = await ApiClient.SpdGetExtraPhone();
            // An empty extra phone is stored as null, so the recovery page only ever sees null or
            // a non-empty number.
            contract.ExtraPhone = !string.IsNullOrEmpty(resphone.ExtraPhone) ? resphone.ExtraPhone : null;

            await Navigation.PushAsync(new SpdRecoveryPage {BindingContext = contract});
        }

        private async void ServicesButton_OnClicked(object sender, EventArgs e) {
            var contract = BindingContext as ContractCommon;
            if (contract == null) return;

            await Navigation.PushAsync(new ServiceTabbedPage {BindingContext = contract});
        }

        private async void TogetherAccountButton_OnClicked(object sender, EventArgs e) {
            var contract = BindingContext as ContractCommon;
            if (contract == null) return;

            await Navigation.PushAsync(new TogetherAccountPage {BindingContext = contract});
        }

        private async void TransferMoneyButton_OnClicked(object sender, EventArgs e) {
            var contract = BindingContext as ContractCommon;
            if (contract == null) return;

            // Unlike the other pages, the transfer page gets only the contract Id, through its
            // constructor, instead of the whole contract as BindingContext.
            await Navigation.PushAsync(new TransferMoneyPage(contract.Id));
        }
    }
}
