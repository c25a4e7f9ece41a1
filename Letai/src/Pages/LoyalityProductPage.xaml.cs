/*
 * Lists loyalty products; a cell's order event pushes LoyalityBuyProductPage bound to that product
 * onto this page's navigation stack.
 */
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class LoyalityProductPage : ContentPage
    {
        public LoyalityProductPage()
        {
            InitializeComponent();
        }

        private async void LoyalityProductCell_OnMakeOrderEvent(object sender, LoyalityProductItem product)
        {
            await Navigation.PushAsync(new LoyalityBuyProductPage { BindingContext = product });
        }
    }
}
