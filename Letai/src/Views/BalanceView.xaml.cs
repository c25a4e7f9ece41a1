/*
 * Balance panel bound to an Account whose two buttons push PaymentPage or ClaimedPayment, each
 * given the account Id, onto the navigation stack of the app's MasterDetailPage detail page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Letai.PelvitixModels;
using Letai.Pages;

namespace Letai.Views
{
	public partial class BalanceView : StackLayout
	{
	    public BalanceView()
        {
            InitializeComponent();
        }

        private async void PayButton_OnClicked(object sender, EventArgs e)
        {
            var bindingContext = BindingContext as Account;
            if (bindingContext == null)
                return;
            // Navigation goes through the master-detail page's Detail stack, not this view's own;
            // nothing happens if the main page is not a MasterDetailPage or no Account is bound.
            var mainPage = Application.Current.MainPage as MasterDetailPage;
            if (mainPage == null)
                return;
            await mainPage.Detail.Navigation.PushAsync(new PaymentPage(bindingContext.Id));
        }

        private async void ClaimedPaymentButton_OnClicked(object sender, EventArgs e)
        {
            var bindingContext = BindingContext as Account;
            if (bindingContext == null)
                return;
            var mainPage = Application.Current.MainPage as MasterDetailPage;
            if (mainPage == null)
                return;
            await mainPage.Detail.Navigation.PushAsync(new ClaimedPayment(bindingContext.Id));
        }
    }
}
