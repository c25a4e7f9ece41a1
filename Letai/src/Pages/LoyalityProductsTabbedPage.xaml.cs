/*
 * Shows loyalty products as one tab per category given to the constructor, or a single placeholder
 * page when none are available. The tab page does nothing until its BindingContext becomes a
 * LoyalityProductList. That list only decides whether the tabs or the placeholder are shown. The
 * tabs themselves come from the stored category list.
 */
using System;
using Letai.Helpers;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Letai.PelvitixModels;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyalityProductsTabbedPage 
    {
        /// <summary>
        /// These categories are supplied at construction and become the tabs. They are used only
        /// after a product list arrives as binding context.
        /// </summary>
        public List<LoyalityCategory> LoyalityCategory;
        public LoyalityProductsTabbedPage(List<LoyalityCategory> loyalityCategories)
        {
            InitializeComponent();

            LoyalityCategory = loyalityCategories;
        }

        /// <summary>
        /// Runs on every BindingContext change. Any context that is not a LoyalityProductList,
        /// including null, is ignored, so the loading view stays visible.
        /// </summary>
        private void ServiceTabbedPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            var productList = BindingContext as LoyalityProductList;
            if (productList == null)
            {
                return;
            }

            LoadingView.IsVisible = false;

            // The placeholder page replaces the loading tab and any earlier tabs.
            if (!productList.Status || productList.ProductList.Count == 0)
            {
                Children.Clear();
                Children.Add(new ContentPage
                {
                    Content = new Label
                    {
                        Text = "Не найдено доступных продуктов",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                });
                return;
            }

            // Clearing first removes the loading tab and any tabs from an earlier binding, so a
            // repeated context change does not duplicate tabs.
            Children.Clear();

            // Tabs are built from the constructor's categories, not from productList.ProductList.
            // An empty category list leaves the page with no tabs at all.
            foreach (var category in LoyalityCategory)
            {
                var productPage = new LoyalityProductPage
                {
                    BindingContext = category
                };
                Children.Add(productPage);
            }
        }
    }
}
