/*
 * Renders one auto-payment template in a list and handles its buttons. Editing fetches the full
 * payment by the template's Id and opens an edit page, and adding opens a create page seeded with
 * the template. Both push onto the Detail navigation of the app's MainPage rather than onto the
 * cell's own stack. The expand button shows or hides the details grid.
 */
using System;
using Letai.Api;
using Letai.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Letai.PelvitixModels;

namespace Letai.Views {
    public partial class AutoPaymentCell {
        public AutoPaymentCell() {
            InitializeComponent();
            // On iOS the details grid is shown permanently and the expand toggle is hidden.
            if (Device.RuntimePlatform == Device.iOS) {
                MoreInfoGrid.IsVisible = true;
                ExpandPayment.IsVisible = false;
            }
        }

        private async void EditPayment_OnClicked(object sender, EventArgs e) {
            var payment = BindingContext as AutoPaymentTemplate;
            if (payment == null) return;

			// A null reply aborts the edit. Otherwise the template's sender account id is copied
			// onto the response before the edit page opens.
			var paymentResponse = await ApiClient.GetOneAutoPayment(payment.Id.ToString());
			if (paymentResponse == null) return;

            paymentResponse.SenderAccountId = payment.SenderAccountId;
			// The cast requires Application.Current.MainPage to be a MainPage, and the edit page
			// is pushed onto its Detail stack.
			await ((MainPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new AutoPaymentEditPage { BindingContext = paymentResponse });
        }

        private async void AddPayment_OnClicked(object sender, EventArgs e) {

            var payment = BindingContext as AutoPaymentTemplate;
            if (payment == null) return;
	        
            await ((MainPage) Application.Current.MainPage).Detail.Navigation.PushAsync(new AutoPaymentCreatePage {BindingContext = payment});
        }

        private void ExpandPayment_OnClicked(object sender, EventArgs e) {
            // The icon follows the grid state: ExpandPayment.png while the grid is collapsed and
            // CloseExpandPayment.png while it is open.
            if (MoreInfoGrid.IsVisible) {
                MoreInfoGrid.IsVisible = false;
                ExpandPayment.Image = "ExpandPayment.png";
            }
            else
            {
                MoreInfoGrid.IsVisible = true;
                ExpandPayment.Image = "CloseExpandPayment.png";
            }
        }
        private void AutoPaymentCell_OnBindingContextChanged(object sender, EventArgs e)
        {
        }
    }
}
