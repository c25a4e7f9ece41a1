/*
 * Lists the tariffs a contract can move to and creates a tariff-change request when the user
 * confirms one. On binding, and in UpdateTariffList, the closable services that have an order are
 * collected into two builders. One holds the ids sent with the request, and the other holds the
 * names shown in the confirmation. On success the change handler reloads the contract's tariffs
 * and services and raises ChangeTariffEvent. Whether the request succeeds or fails, it shows the
 * list again and refreshes the balance.
 */
using System;
using System.Linq;
using System.Text;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TariffsPage : ContentPage
    {
        /// <summary>
        /// Ids of the services that will be closed, each followed by ';', so ids 12 and 40 give
        /// "12;40;".
        /// </summary>
        private readonly StringBuilder _servicesId = new StringBuilder();
        /// <summary>
        /// Names of the same services, one per line; a newline is put before every name except the
        /// first.
        /// </summary>
        private readonly StringBuilder _servicesName = new StringBuilder();
        /// <summary>
        /// Public delegate field, raised with a null sender after a successful change request.
        /// </summary>
        public EventHandler ChangeTariffEvent;
        public TariffsPage()
        {
            InitializeComponent();
        }

        private async void TariffsPage_OnBindingContextChanged(object sender, EventArgs e)
        {

            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;

            // Services are loaded only when not loaded yet; the closable-service lists are filled
            // from whatever collection the contract then holds, even one another page loaded.
            if (contract.ServiceCollection == null)
                contract.ServiceCollection = await ApiClient.GetServicesInfo(contract.AccountId, contract.Id, contract.City);
            if (contract.ServiceCollection != null)
                foreach (var service in contract.ServiceCollection)
                {
                    // A service is listed as closing only when it is closable and has an OrderId.
                    if (service.Closable && service.OrderId != null)
                    {
                        _servicesId.Append(service.Id + ";");
                        _servicesName.Append(_servicesName.Length > 0 ? "\n" + service.Name : service.Name);
                    }
                }



            // SourseColor is static on Tariff, so it sets the color for all tariff views: orange
            // for mobile contracts, blue for the rest.
            Tariff.SourseColor = contract.Type == Messages.Mobile ? Colors.OrangeColor : Colors.BlueColor;
            LoadingLayout.IsVisible = false;
            

            // Without a tariff list the loading layout is hidden, but the list view stays hidden
            // too.
            if (contract.AvailableTariffList == null)
                return;
            // Sorts the contract's own list in place, using the default ordering of its element
            // type.
            contract.AvailableTariffList.Sort();
            TariffsListView.ItemsSource = contract.AvailableTariffList;
            TariffsListView.IsVisible = true;
            
        }

        /// <summary>
        /// Unlike the binding handler, this always fetches services and clears both builders first,
        /// so they hold only the latest result. The tariff list itself is not fetched again.
        /// </summary>
        public async void UpdateTariffList()
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;
            contract.ServiceCollection = await ApiClient.GetServicesInfo(contract.AccountId, contract.Id, contract.City);
            _servicesId.Clear();
            _servicesName.Clear();
            if (contract.ServiceCollection != null)
                foreach (var service in contract.ServiceCollection)
                {
                    if (service.Closable && service.OrderId != null)
                    {
                        _servicesId.Append(service.Id + ";");
                        _servicesName.Append(_servicesName.Length > 0 ? "\n" + service.Name : service.Name);
                    }
                }
            Tariff.SourseColor = contract.Type == Messages.Mobile ? Colors.OrangeColor : Colors.BlueColor;
            LoadingLayout.IsVisible = false;


            if (contract.AvailableTariffList == null)
                return;
            contract.AvailableTariffList.Sort();
            TariffsListView.ItemsSource = contract.AvailableTariffList;
            TariffsListView.IsVisible = true;
           
        }
        
        /// <summary>
        /// Raised by a tariff view that passes itself as sender; a sender that is not a Tariff is
        /// ignored.
        /// </summary>
        private async void TariffView_OnChangeTariffEvent(object sender, EventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;

            var tariff = sender as Tariff;
            if (tariff == null)
                return;

            // Empty when no service would be closed, so the prompt then holds only the cost and
            // the question.
            var closingServicesText = _servicesName.ToString() != "" ? string.Format("При переходе будут закрыты следующие услуги:\n{0}\n", _servicesName) : "";
            if (!await Application.Current.MainPage.DisplayAlert(
                $"Тариф {tariff.Name}",
                "Стоимость перехода составит " + contract.CurrentTariff.ChangedCost + " рублей.\n\n" + closingServicesText + "Перейти на данный тарифный план?",
                "Перейти", Messages.Cancel))
                return;
            
            TariffsListView.IsVisible = false;
            LoadingLayout.IsVisible = true;

            ApiResponse response;
            // Complex tariff plans are changed through the id and types in RequestTariffInfo
            // rather than through the contract's own id and type.
            if (contract.IsComplexTp)
            {
                response = await ApiClient.CreateChangeTariff(contract.RequestTariffInfo.Id, contract.RequestTariffInfo.Types, tariff.Id, _servicesId.ToString());
            }
            else
            response = await ApiClient.CreateChangeTariff(contract.Id, contract.Type, tariff.Id, _servicesId.ToString());

            if (!response.Status)
            {
                await Application.Current.MainPage.DisplayAlert("Ошибка", response.ErrorText, Messages.Ok);
            }
            else
            {
                TariffList tariffList;

                if (contract.IsComplexTp)
                {
                    tariffList = await ApiClient.GetTariffInfoList(contract.AccountId);
                }
                else
                    tariffList = await ApiClient.GetTariffInfoList(contract.Id,
                        contract.Type == Messages.Mobile ? tariff.Id : contract.CurrentTariff.Id, contract.City);

                contract.CurrentTariff = tariffList.CurrentTariff;
                contract.AvailableTariffList = tariffList.AvailableTariffList;
                contract.RequestInfo = tariffList.RequestInfo;
                contract.RequestTariffInfo = tariffList.RequestTariffInfo;
                // Fetched after the tariff fields are replaced; the id and name builders are not
                // rebuilt from this new collection here.
                contract.ServiceCollection = await ApiClient.GetServicesInfo(contract.AccountId, contract.Id, contract.City);
                await Application.Current.MainPage.DisplayAlert($"Тариф {tariff.Name}", "Заявка на смену тарифного плана успешно создана", Messages.Ok);
                ChangeTariffEvent?.Invoke(null, new EventArgs());
            }
            // Runs after both success and failure, so the list comes back either way; after a
            // success it shows the newly loaded tariffs.
            LoadingLayout.IsVisible = false;
            TariffsListView.ItemsSource = contract.AvailableTariffList;
            TariffsListView.IsVisible = true;
            App.UpdateBalance();
        }

        private void TariffsListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listView = sender as ListView;
            // Clearing the selection leaves no row highlighted and lets the same row raise
            // ItemSelected again later; the null assignment re-enters this handler, which only
            // sets null once more.
            if (listView != null) listView.SelectedItem = null;
        }
    }
}
