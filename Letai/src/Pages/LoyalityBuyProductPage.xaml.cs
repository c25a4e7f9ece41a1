/*
 * Lets the user choose one of a loyalty product's contracts and a start date, then orders the
 * product through ApiClient.LoyalityBuyProduct. When the binding context becomes a
 * LoyalityProductItem, contracts that have a tariff are filtered by the product's category and by
 * their services, and each one that qualifies is added to ContractPicker as a text label. If none
 * qualify, an alert is shown and the page is popped. On buying, the chosen label is matched back
 * to a contract by rebuilding the same text, and the page pops after the result alert.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class LoyalityBuyProductPage : ContentPage
    {
        /// <summary>
        /// These are compared by exact string equality with LoyalityProductItem.Category and
        /// ContractCommon.Type; Internet and Phone each serve both as a category and as a contract
        /// type.
        /// </summary>
        private const string Souvenirs = "Сувениры";
        private const string Internet = "Интернет";
        private const string MobileConnection = "Мобильная связь";
        private const string MobileTelephony = "Мобильная телефония";
        private const string Television = "Телевидение";
        private const string KTelevision = "Кабельное телевидение";
        private const string IpTelevision = "IP-Телевидение";
        private const string Phone = "Телефония";

        public LoyalityBuyProductPage()
        {
            InitializeComponent();
            // The picker cannot go earlier than the moment the page was built.
            StartDatePicker.MinimumDate = DateTime.Now;
        }

        private async void LoyalityBuyProductPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            var loyalityProduct = BindingContext as LoyalityProductItem;
            if (loyalityProduct == null)
                return;

            foreach (var contract in loyalityProduct.ContractList)
            {
                // A contract without a tariff is never offered, and BuyButton_OnClicked skips it
                // the same way when matching.
                if (contract.Tariff == null)
                    continue;

                // Souvenirs accept any contract with a tariff, with no type or service check.
                if (loyalityProduct.Category == Souvenirs)
                {
                    AddPicker(contract);
                    continue;
                }

                // For example, a "Телевидение" product is offered for cable or IP television
                // contracts. A category not listed here adds no contracts.
                switch (loyalityProduct.Category)
                {
                    case Internet:
                        if (contract.Type == Internet)
                            CheckServices(contract, loyalityProduct);
                        break;
                    case MobileConnection:
                        if (contract.Type == MobileTelephony)
                            CheckServices(contract, loyalityProduct);
                        break;
                    case Television:
                        if (contract.Type == KTelevision || contract.Type == IpTelevision)
                            CheckServices(contract, loyalityProduct);
                        break;
                    case Phone:
                        if (contract.Type == Phone)
                            CheckServices(contract, loyalityProduct);
                        break;
                }
            }

            ContractPicker.SelectedIndex = 0;

            // An empty picker means no contract qualified, so the user is sent back.
            if (ContractPicker.Items.Count == 0)
            {
                await Application.Current.MainPage.DisplayAlert("", "Не найдено подходящих лицевых счетов для подключения данной услуги", "Назад");
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// The label is "account - tariff", with " (phone)" appended for the Messages.Mobile type.
        /// BuyButton_OnClicked relies on this exact text.
        /// </summary>
        private void AddPicker(ContractCommon contract)
        {
            ContractPicker.Items.Add(contract.Type == Messages.Mobile
                ? $"{contract.AccountId} - {contract.Tariff} ({contract.Phone})"
                : $"{contract.AccountId} - {contract.Tariff}");
        }

        /// <summary>
        /// Without a service list, the product fits every contract of the right type. Otherwise a
        /// contract needs a service with an OrderId whose trimmed Id equals a trimmed id in the
        /// product's list. The return keeps a contract from being added twice.
        /// </summary>
        private void CheckServices(ContractCommon contract, LoyalityProductItem product)
        {
            if (product.ServiceList == null)
            {
                AddPicker(contract);
                return;
            }

            if (contract.ServiceCollection == null)
                return;

            foreach (var availableService in product.ServiceList)
            {
                foreach (var service in contract.ServiceCollection)
                {
                    if (service?.OrderId == null)
                        continue;

                    if (availableService.Id.Trim() == service.Id.Trim())
                    {
                        AddPicker(contract);
                        return;
                    }
                }
            }
        }

        private async void BuyButton_OnClicked(object sender, EventArgs e)
        {
            var contractId = "";
            var loyalityProduct = BindingContext as LoyalityProductItem;
            if (loyalityProduct == null)
                return;

            // The button stays disabled while the request runs, so repeated taps send nothing.
            BuyButton.IsEnabled = false;

            // Debtors are refused before any request is sent.
            if (loyalityProduct.IsDebitor)
            {
                await Application.Current.MainPage.DisplayAlert("", "Уважаемый абонент, у Вас имеется дебиторская задолженность. Вы сможете заказать услугу или сувенир после ее оплаты.", Messages.Ok);
                BuyButton.IsEnabled = true;
                return;
            }

            foreach (var contract in loyalityProduct.ContractList)
            {
                // Matches the picked text as AddPicker builds it, so the first contract with that
                // account id, tariff (and phone) wins; if none match, an empty contract id is sent.
                if (contract.Tariff != null
                    && (ContractPicker.SelectedItem.ToString() == $"{contract.AccountId} - {contract.Tariff}"
                        || ContractPicker.SelectedItem.ToString() == $"{contract.AccountId} - {contract.Tariff} ({contract.Phone})"))
                {
                    contractId = contract.Id;
                    break;
                }
            }

            // The date is sent as day.month.year, for example 05.03.2024. If no contract matched,
            // contractId is still empty here.
            var response = await ApiClient.LoyalityBuyProduct(loyalityProduct.LoyalityAccountId, loyalityProduct.ProductId, StartDatePicker.Date.ToString("dd.MM.yyyy"), contractId);
            if (response.Status)
                await Application.Current.MainPage.DisplayAlert("", "Заказ успешно сформирован", Messages.Ok);
            else
                await Application.Current.MainPage.DisplayAlert("", "Не удалось сформировать заказ, попробуйте снова или обратитесь в техническую поддержку", Messages.Ok);

            BuyButton.IsEnabled = true;
            // The page pops after either result.
            await Navigation.PopAsync();
        }
    }
}
