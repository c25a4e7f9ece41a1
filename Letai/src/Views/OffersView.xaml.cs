/*
 * Shows the offers banner from a list kept in App.OffersList, which every OffersView instance
 * shares. The list is fetched only while that field is null, and it becomes the binding context
 * only if it holds offers. Tapping an offer asks for confirmation and then opens the offer's URL
 * in the browser.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Views
{
    public partial class OffersView
    {
        public OffersView()
        {
            InitializeComponent();
            // The height follows the screen width; for example, a width of 360 gives about 156.5.
            ImageLayout.HeightRequest = App.ScreenWidth/2.3;
            GetOffers();
        }
        private async void GetOffers()
        {
            if (App.OffersList == null)
            {
                // If the fetch returns null, the field stays null, so the next OffersView fetches
                // the list again.
                App.OffersList = await ApiClient.GetOffersList();
            }

            // When OffersList is null, the comparison is false; an empty list also leaves the
            // binding context unset.
            if (App.OffersList?.OfferList.Count > 0)
            {
                BindingContext = App.OffersList;
            }
        }
        private async void Offers_OnTapped(object sender, EventArgs e)
        {
            var layout = sender as StackLayout;
            var offer = layout?.BindingContext as Offer;
            if (offer == null)
            {
                return;
            }

            var goToWebBrowser = await Application.Current.MainPage.DisplayAlert(offer.Title, $"{offer.Description}\n\nПерейти в браузер?", "Перейти", Messages.Cancel);
            if (goToWebBrowser)
            {
                // new Uri throws if the offer's Url is not an absolute URI.
                Device.OpenUri(new Uri(offer.Url));
            }
        }
    }
}
