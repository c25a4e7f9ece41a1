/*
 * Shows the orders of the bound LoyalityOrdersList. All work happens when the binding context
 * changes: each server order is copied into a LoyalityOrdersItem for the list view, and a label
 * replaces the list when the request failed or returned no orders.
 */
using System;
using System.Collections.Generic;
using Letai.Models;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class LoyalityOrdersPage : ContentPage
    {
        public LoyalityOrdersPage()
        {
            InitializeComponent();
        }

        private void LoyalityOrdersPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            var ordersList = BindingContext as LoyalityOrdersList;
            if (ordersList == null)
            {
                // A null context or one of another type leaves the views as they were.
                return;
            }

            // Пустой или неудачный список - сообщение вместо списка
            if (!ordersList.Status || ordersList.Orders == null || ordersList.Orders.Count == 0)
            {
                EmptyLabel.IsVisible = true;
                OrdersListView.IsVisible = false;
                return;
            }

            var items = new List<LoyalityOrdersItem>();
            foreach (var order in ordersList.Orders)
            {
                // The order's OrderStatus becomes the item's Status.
                items.Add(new LoyalityOrdersItem
                {
                    Id = order.Id,
                    Name = order.Name,
                    Quantity = order.Quantity,
                    Date = order.Date,
                    Status = order.OrderStatus
                });
            }

            EmptyLabel.IsVisible = false;
            OrdersListView.IsVisible = true;
            OrdersListView.ItemsSource = items;
        }
    }
}
