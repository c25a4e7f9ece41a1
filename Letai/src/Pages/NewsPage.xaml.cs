using System;
using System.Linq;
using Letai.Api;
using Letai.PelvitixModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        /// <summary>
        /// Raised when the page goes away, so MainPage redraws its news icon.
        /// </summary>
        public event EventHandler ShowNews;

        public NewsPage()
        {
            InitializeComponent();
            GetNews();
        }

        private async void GetNews()
        {
            var news = await ApiClient.GetNews();
            LoadingView.IsVisible = false;
            if (news == null || !news.Status || news.NewsList == null)
                return;

            // Newest first.
            NewsListView.ItemsSource = news.NewsList.OrderByDescending(n => n.DateOrder).ToList();
        }

        /// <summary>
        /// Marks the tapped item read; an item that carries a payment opens the payment page
        /// filled from it.
        /// </summary>
        private async void NewsListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as NewsTemplate;
            if (item == null)
                return;

            var update = await ApiClient.UpdateNews(item.MessageId, 1);
            if (update != null && update.Status && item.Status != 1)
            {
                // The colours raise no notification, so the list is set again to redraw them.
                item.Status = 1;
                var list = NewsListView.ItemsSource;
                NewsListView.ItemsSource = null;
                NewsListView.ItemsSource = list;
            }

            var transfer = await ApiClient.TransferNews(item.MessageId);
            if (transfer != null && transfer.Status)
                await Navigation.PushAsync(new PaymentPage(transfer.Account, transfer.Amount, transfer.Email));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowNews?.Invoke(this, new EventArgs());
        }
    }
}
