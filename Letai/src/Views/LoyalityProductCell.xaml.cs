/*
 * Shows a loyalty product and, after the user confirms it in a dialog, either places a gift order
 * directly or hands the product on to whoever handles ordering. The confirmation dialog shows the
 * product description with HTML removed. For the gift category, the handler loads the offices,
 * asks the user to pick one by name and orders the product for that office's id. Every other
 * category raises MakeOrderEvent with the bound product.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Views
{
    public partial class LoyalityProductCell
    {
        /// <summary>
        /// Raised only for products outside the gift category; the subscriber receives the bound
        /// product and does the ordering itself.
        /// </summary>
        public event EventHandler<LoyalityProductItem> MakeOrderEvent;
        public LoyalityProductCell()
        {
            InitializeComponent();
        }
        private async void BuyButton_OnClickedButton_OnClicked(object sender, EventArgs e)
        {
            var product = BindingContext as LoyalityProductItem;
          
            
            if (product == null)
            {
                return;
            }
            // Disabled while the confirmation dialog is open so repeated taps don't stack dialogs;
            // it is re-enabled whichever answer is given.
            BuyButton.IsEnabled = false;
            // Strips tags, including an unclosed tag at the end of the text, and the listed
            // entities only; for example "<p>Mug&nbsp;500</p>" becomes "Mug500", and any other
            // entity stays as written.
            var description = Regex.Replace(product.Description, "<[^>]*(>|$)|&nbsp;|&zwnj;|&raquo;|&laquo;|<.*?>", string.Empty);
            var answer = await Application.Current.MainPage.DisplayAlert(product.Name, description, "Получить", Messages.Cancel);

            BuyButton.IsEnabled = true;
            if (!answer)
            {
                return;
            }
            if (product.CategoryId == LoyalityNames.GiftId)
            {
                var officeList = await ApiClient.LoyalityGetOffices();
                var officeNameList = new List<string>();

                if (!officeList.Status)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Произошла ошибка,попробуйте снова или обратитесь в техническую поддержку", Messages.Ok);
                    return;
                }
                foreach (var office in officeList.Offices)
                {

                    officeNameList.Add(office.Name);
                }
                // The result is the text of the tapped button, so cancelling returns the cancel
                // text and is compared with office names like any other choice.
                var chooseOffice = await Application.Current.MainPage.DisplayActionSheet("Выберите офис для получения", Messages.Cancel, null, officeNameList.ToArray());

                // Offices are matched by name, so if two offices share a name, one order is placed
                // for each of them.
                foreach (var office in officeList.Offices)
                {
                    if (chooseOffice == office.Name)
                    {
                        var giftOrderResult = await ApiClient.LoyalityBuyProduct(product.LoyalityAccountId, product.ProductId, null, null, Convert.ToInt32(office.Id));
                        if (giftOrderResult.Status)
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Заказ успешно сформирован", Messages.Ok);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Не удалось сформировать заказ, попробуйте снова или обратитесь в техническую поддержку", Messages.Ok);
                        }
                    }
                }
            }
            else
            {
                MakeOrderEvent?.Invoke(this, product);
            }

        }
    }
}
