/*
 * Shows a contract's automatic payments and lets the user open a form for adding one. When the
 * binding context becomes an AutoPaymentList whose Status is true, each payment gets the list's
 * sender account and the list view is filled. The add button then replaces the page content with
 * an AddAutoPaymentView for that same account.
 */
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Letai.Views;
using System;
using Xamarin.Forms;
namespace Letai.Pages
{
    public partial class AutoPaymentPage : ContentPage
    {
        public AutoPaymentPage()
        {
            InitializeComponent();
        }
        private void AutoPaymentPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            // A context of another type, or a list whose Status is false, leaves the list view and
            // the history section as they were.
            if (BindingContext is AutoPaymentList list && list.Status)
            {
                foreach (var payment in list.Payments)
                {
                    payment.SenderAccountId = list.SenderAccountId;
                }

                CurrentPaymentListView.ItemsSource = list.Payments;
                // The history section is shown only when the list has at least one payment.
                HistoryLayout.IsVisible = list.Payments.Count > 0;
            }
        }
        private void AddButton_OnClicked(object sender, EventArgs e)
        {
            var item = BindingContext as AutoPaymentList;
            if (item == null)
            {
                return;
            }

            AddButton.IsEnabled = false;
            ContentLayout.Children.Clear();
            ContentLayout.Children.Add(new AddAutoPaymentView { AccountId = item.SenderAccountId });
        }
    }
}
