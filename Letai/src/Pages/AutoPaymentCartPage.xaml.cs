/*
 * Displays a cart page at the given address in a web view, swapping the loading indicator for the
 * web view once a navigation finishes.
 */
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class AutoPaymentCartPage : ContentPage
    {
        #region ctor

        public AutoPaymentCartPage(string uri)
        {
            InitializeComponent();

            // Subscribed before Source is set, so the first load's Navigated event is caught.
            // Later navigations rerun the handler harmlessly.
            CartWebView.Navigated += CartWebViewOnNavigated;

            //передать ссылку на страницу корзины в Webview
            CartWebView.Source = uri;
        }

        #endregion

        private void CartWebViewOnNavigated(object sender, WebNavigatedEventArgs webNavigatedEventArgs)
        {
            Indicator.IsRunning = false;
            Indicator.IsVisible = false;

            CartWebView.IsVisible = true;
        }
    }
}
