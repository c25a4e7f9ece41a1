/*
 * Main loyalty screen for a LoyalityAccount. Each time the binding context changes, the account's
 * contracts are flattened into _contractList and the action buttons are shown; a non-account
 * context shows a warning instead. The spend button fetches the product list, sorts it into four
 * fixed categories, stamps each product with the account id, debtor flag and contracts, and opens
 * a tabbed page. The order button fetches orders and opens the orders page. DisableMenu and
 * EnableMenu swap the content for a loading view around each request, and every return path
 * restores the content.
 */
using System;
using System.Collections.Generic;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class LoyalityMainPage : ContentPage
    {
        /// <summary>
        /// Refilled on each binding, and this same list instance is given to every product.
        /// </summary>
        private readonly List<ContractCommon> _contractList = new List<ContractCommon>();

        public LoyalityMainPage()
        {
            InitializeComponent();
        }

        private void MoreInfoButton_OnClicked(object sender, EventArgs e)
        {
            MakingBonusesInfoLayout.IsVisible = !MakingBonusesInfoLayout.IsVisible;
        }

        private async void SpendButton_OnClicked(object sender, EventArgs e)
        {
            DisableMenu();

            var account = BindingContext as LoyalityAccount;
            // The products page is pushed on MainPage's Detail navigation, so the main page must
            // be a MainPage.
            if (!(Application.Current.MainPage is MainPage mainPage) || account == null)
            {
                EnableMenu();
                return;
            }

            var loyalityCategories = new List<LoyalityCategory>
            {
                new LoyalityCategory
                {
                    Category = LoyalityNames.Mobile,
                    LoyalityList = new List<LoyalityProductItem>(),
                    Image = "LoyalityMobile.png"
                },
                new LoyalityCategory
                {
                    Category = LoyalityNames.Internet,
                    LoyalityList = new List<LoyalityProductItem>(),
                    Image = "LoyalityInternet.png"
                },
                new LoyalityCategory
                {
                    Category = LoyalityNames.Television,
                    LoyalityList = new List<LoyalityProductItem>(),
                    Image = "LoyalityTelevision.png"
                },
                new LoyalityCategory
                {
                    Category = LoyalityNames.Phone,
                    LoyalityList = new List<LoyalityProductItem>(),
                    Image = "LoyalityPhone.png"
                }
            };

            var loyalityProductList = await ApiClient.LoyalityProductList();
            if (loyalityProductList == null)
            {
                EnableMenu();
                return;
            }

            // Products are tagged with the account data on every category pass. A product whose
            // Category matches none of the four names is placed in no tab, though it stays in the
            // list bound to the page.
            foreach (var product in loyalityProductList.ProductList)
            {
                foreach (var category in loyalityCategories)
                {
                    product.LoyalityAccountId = account.Id;
                    // A non-zero Debitor makes LoyalityBuyProductPage refuse the purchase.
                    product.IsDebitor = account.Debitor != 0;
                    // With no collected contracts, a product keeps whatever ContractList it
                    // already had.
                    if (_contractList.Count != 0)
                        product.ContractList = _contractList;
                    if (product.Category == category.Category)
                        category.LoyalityList.Add(product);
                }
            }

            var productPage = new LoyalityProductsTabbedPage(loyalityCategories)
            {
                BindingContext = loyalityProductList
            };

            await mainPage.Detail.Navigation.PushAsync(productPage);
            EnableMenu();
        }

        private async void OrderButton_OnClicked(object sender, EventArgs e)
        {
            DisableMenu();

            // Only the account's presence is checked; orders are fetched without its data.
            if (!(BindingContext is LoyalityAccount))
            {
                EnableMenu();
                return;
            }

            var ordersListResult = await ApiClient.LoyalityGetOrders();
            if (ordersListResult == null)
            {
                EnableMenu();
                return;
            }

            var orderPage = new LoyalityOrdersPage
            {
                    BindingContext = ordersListResult
            };
            await Navigation.PushAsync(orderPage);
            EnableMenu();
        }

        private void EnableMenu()
        {
            LoyalityScrollView.IsVisible = true;
            ContentLayout.IsVisible = true;
            LoyalityLoadingView.IsVisible = false;
        }

        private void DisableMenu()
        {
            LoyalityScrollView.IsVisible = false;
            ContentLayout.IsVisible = false;
            LoyalityLoadingView.IsVisible = true;
        }

        private void LoyalityMainPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            // Binding a context ends any loading state and shows the content again.
            LoyalityLoadingView.IsVisible = false;
            LoyalityScrollView.IsVisible = true;
            var account = BindingContext as LoyalityAccount;
            if (account == null)
            {
                WarningLayout.IsVisible = true;
                ButtonsLayout.IsVisible = false;
                return;
            }

            // A new binding replaces the contracts of the previous one.
            _contractList.Clear();
            // With no accounts list, _contractList stays empty after the Clear.
            if (account.Client.AccountsList != null)
            {
                foreach (var clientAccount in account.Client.AccountsList)
                {
                    foreach (var contractType in clientAccount.ContractTypesList)
                    {
                        foreach (var contract in contractType.ContractCollection)
                        {
                            _contractList.Add(contract);
                        }
                    }
                }
            }

            WarningLayout.IsVisible = false;
            ButtonsLayout.IsVisible = true;
        }
    }
}
