/*
 * Shows one mobile contract and fills in its balance when there is something to show. Setting the
 * layout's binding context in the constructor fires the context-changed handler. That handler
 * requests the balance for the contract's phone, account and id. It reveals the balance area only
 * when at least one part of the balance is present.
 */
using System;
using Letai.Api;
using Letai.PelvitixModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Views
{
    public partial class MobileAccountView : ContentView
    {
        public MobileAccountView(ContractCommon conctract)
        {
            InitializeComponent();
            ContractLayout.BindingContext = conctract;
        }
        async void ContractLayout_OnBindingContextChanged(object sender, EventArgs e)
        {
            var layout = sender as StackLayout;
            var contractInfo = layout?.BindingContext as ContractCommon;
            if (contractInfo == null)
            {
                return;
            }

            // This request runs again each time the layout gets a new binding context.
            var balance = await ApiClient.GetBalanceInfo(contractInfo.Phone, contractInfo.AccountId, contractInfo.Id);

            if (balance == null || !balance.Status)
            {
                return;
            }
            // If all five balance parts are null, the balance area stays hidden.
            if (balance.Minutes == null && balance.Mms == null && balance.Sms == null && balance.Traffic == null && balance.QuoteInfo == null)
            {
                return;
            }
            BalanceLayout.IsVisible = true;
            contractInfo.BalanceInfo = balance;
        }
    }
}
