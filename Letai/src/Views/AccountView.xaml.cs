/*
 * Rebuilds an account screen whenever its binding context becomes an Account. Contracts whose
 * TariffInComplexId matches one of the complex bundle's MonotariffsId go under the bundle in
 * TariffNameLayout, followed by one ChangeComplexTpView. Every other contract with an Id gets its
 * own view in ContentLayout. The debtor block's visibility comes from whichever contract is
 * visited last.
 */
using System;
using Letai.PelvitixModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Views
{
    public partial class AccountView : ContentView
    {
        public AccountView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on each binding change. A context that is not an Account leaves the current views
        /// untouched.
        /// </summary>
        private void AccountView_OnBindingContextChanged(object sender, EventArgs e)
        {
            var account = BindingContext as Account;
            if (account == null)
                return;

            // A new binding replaces the contract views of the previous one; TariffNameLayout keeps
            // its first two children, the bundle's name and price.
            ContentLayout.Children.Clear();
            while (TariffNameLayout.Children.Count > 2)
                TariffNameLayout.Children.RemoveAt(2);

            // This line only shows PromoServiceView. No branch here hides it again.
            if (account.Promo.Id != null)
            {
                PromoServiceView.IsVisible = true;
            }

            if (!string.IsNullOrEmpty(account.ComplexTp.Id))
            {
                TariffNameLayout.IsVisible = true;

                ContractCommon singleTarif = null;
                foreach (var contractType in account.ContractTypesList)
                {
                    foreach (var contract in contractType.ContractCollection)
                    {
                        foreach (var monotariffId in account.ComplexTp.MonotariffsId)
                        {
                            if (monotariffId == contract.TariffInComplexId)
                            {
                                contract.IsComplexTp = true;
                                DebitorLayout.IsVisible = contract.IsDebitorBlockVisible;
                                TariffNameLayout.Children.Add(new ContractView
                                {
                                    TypeName = contractType.Type,
                                    BindingContext = contract
                                });
                                // Overwritten on each match, so the change view binds to the last
                                // matching contract in list order.
                                singleTarif = contract;
                            }
                        }
                    }
                }
                if (singleTarif != null)
                {
                    TariffNameLayout.Children.Add(new ChangeComplexTpView { BindingContext = singleTarif });
                }
            }

            foreach (var contractType in account.ContractTypesList)
            {
                foreach (var contract in contractType.ContractCollection)
                {
                    // Assigned for every contract, so the last contract of the last type decides
                    // visibility and overrides the value set in the first loop.
                    DebitorLayout.IsVisible = contract.IsDebitorBlockVisible;

                    // IsComplexTp is reset and recomputed here rather than kept from the first
                    // loop. A contract with a null Id stays false and gets no view.
                    contract.IsComplexTp = false;
                    if (contract.Id != null)
                    {
                        // With MonotariffsId {"a","b"} and contracts whose TariffInComplexId
                        // values are "a" and "c", only the "c" contract is added to ContentLayout.
                        if (!string.IsNullOrEmpty(account.ComplexTp.Id))
                        {
                            foreach (var monotariffId in account.ComplexTp.MonotariffsId)
                            {
                                if (contract.TariffInComplexId == monotariffId)
                                {
                                    contract.IsComplexTp = true;
                                    break;
                                }
                            }
                        }
                        if (!contract.IsComplexTp)
                        {
                            ContentLayout.Children.Add(new ContractView
                            {
                                TypeName = contractType.Type,
                                BindingContext = contract
                            });
                        }
                    }
                }
            }
        }
    }
}
