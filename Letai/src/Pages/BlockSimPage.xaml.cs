/*
 * Lets the user ask for the SIM on the bound contract to be blocked or unblocked. When the binding
 * context becomes a ContractCommon, the page asks the API whether a block order exists and sets
 * the label and button from the answer. The button's text then acts as the page state: on click it
 * decides whether a block or an unblock request is sent. Each request needs the user's
 * confirmation first, and the button stays disabled while a call is pending.
 */
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using System;
using Xamarin.Forms;
namespace Letai.Pages
{
    public partial class BlockSimPage : ContentPage
    {
        public BlockSimPage()
        {
            InitializeComponent();
        }

        async void BlockSimPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
            {
                return;
            }

            // The button is enabled first, so a failed or false check leaves it usable with its
            // current text.
            BlockButton.IsEnabled = true;

            var response = await ApiClient.CheckBlockedSim(contract.Id);
            if (response != null && response.Status)
            {
                // An existing order on a contract that is not yet stopped means a block request is
                // still pending, so the button shows the unblock text but stays disabled. A
                // stopped contract means the SIM is already blocked and can be unblocked.
                if (response.OrderId != null)
                {
                    if (contract.Status != Messages.AbonementStatusStopped)
                    {
                        OrderLabel.Text = Messages.OrderForBlockSim;
                        BlockButton.Text = Messages.UnblockSim;
                        BlockButton.IsEnabled = false;
                    }
                    else
                    {
                        OrderLabel.Text = Messages.SimIsBlocked;
                        BlockButton.Text = Messages.UnblockSim;
                    }
                }
                else
                {
                    // With no order, the contract status alone decides: stopped reads as blocked,
                    // and any other status offers blocking.
                    if (contract.Status == Messages.AbonementStatusStopped)
                    {
                        OrderLabel.Text = Messages.SimIsBlocked;
                        BlockButton.Text = Messages.UnblockSim;
                    }
                    else
                    {
                        OrderLabel.Text = "Действующих заявок не найдено";
                        BlockButton.Text = Messages.BlockSim;
                    }
                }
            }
        }

        async private void BlockButton_OnClicked(object sender, EventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
            {
                return;
            }

            BlockButton.IsEnabled = false;
            // The action is chosen by comparing the button text with the Messages constants. The
            // text set in the binding handler and after each request must therefore stay one of
            // those two values.
            if (BlockButton.Text == Messages.BlockSim)
            {
                var blockConfirmation = await Application.Current.MainPage.DisplayAlert("",
                    "Вы уверены, что хотите заблокировать данную сим карту?", Messages.Yes, Messages.Cancel);
                if (blockConfirmation)
                {
                    // A block request passes a null order id. The unblock branch passes the order
                    // id returned by the check instead.
                    var blockResponse = await ApiClient.BlockSim(contract.Id, null);
                    if (blockResponse != null && blockResponse.Status)
                    {
                        await Application.Current.MainPage.DisplayAlert("",
                            Messages.OrderForBlockSim, Messages.Ok);
                        OrderLabel.Text = Messages.OrderForBlockSim;
                        BlockButton.Text = Messages.UnblockSim;
                        // Returning here keeps the button disabled after a successful request,
                        // until the binding context changes again.
                        return;
                    }

                    await Application.Current.MainPage.DisplayAlert("",
                        "Произошла ошибка при попытке блокировки сим-карты!", Messages.Ok);
                }
                BlockButton.IsEnabled = true;
            }
            else
            {
                var unblockConfirmation = await
                    Application.Current.MainPage.DisplayAlert("Разблокировка сим-карты", "Вы уверены, что хотите разблокировать данную сим карту?",
                        Messages.Yes, Messages.Cancel);
                if (unblockConfirmation)
                {
                    var checkResponse = await ApiClient.CheckBlockedSim(contract.Id);
                    // Unblocking goes ahead only when a fresh check reports IsUnlocked. Otherwise
                    // the same error alert is shown as for a failed unblock request.
                    if (checkResponse != null && checkResponse.Status && checkResponse.IsUnlocked)
                    {
                        var unblockResponse = await ApiClient.BlockSim(contract.Id, checkResponse.OrderId);
                        if (unblockResponse != null && unblockResponse.Status)
                        {
                            await Application.Current.MainPage.DisplayAlert("",
                                Messages.OrderForUnblockSim, Messages.Ok);
                            OrderLabel.Text = Messages.OrderForUnblockSim;
                            BlockButton.Text = Messages.BlockSim;
                            return;
                        }
                    }

                    await Application.Current.MainPage.DisplayAlert("",
                        "Произошла ошибка при разблокировке сим-карты. Пожалуйста, обратитесь в офис продаж", Messages.Ok);
                }
                BlockButton.IsEnabled = true;
            }
        }
    }
}
