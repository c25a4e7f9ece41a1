/*
 * Builds one tab per service category of the bound contract. It fetches services through ApiClient
 * when the contract has none cached. Both the binding handler and UpdateServices clear the tabs
 * and group the services by their Type codes "1" to "7" through GetServicesList. They then add a
 * MegogoPage or a ServicesPage for each non-empty category. Child pages raise Update and
 * UpdateService, which lead back to UpdateServices, so each action ends with the tabs rebuilt from
 * a fresh fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Letai.Api;
using Letai.PelvitixModels;
using Letai.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceTabbedPage : TabbedPage
    {
        /// <summary>
        /// Cleared and refilled on each build, in category order 1 to 7, with only the categories
        /// that have at least one service.
        /// </summary>
        public readonly List<ServiceCategory> _serviceCategory;
        public ServiceTabbedPage()
        {
            InitializeComponent();
            _serviceCategory = new List<ServiceCategory>();
        }

        /// <summary>
        /// Runs whenever a new binding context is set; a context that is not a ContractCommon is
        /// ignored and the current tabs stay as they are.
        /// </summary>
        public async void ServiceTabbedPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;
            LoadingView.IsVisible = true;
            // An empty collection is treated like a missing one and fetched again; the result may
            // still be null or empty, and both cases are handled below.
            if (contract.ServiceCollection == null || contract.ServiceCollection.Count == 0)
                contract.ServiceCollection = await ApiClient.GetServicesInfo(contract.AccountId, contract.Id, contract.City);
            

            LoadingView.IsVisible = false;

            // The placeholder replaces the loading tab and any tabs from an earlier binding.
            if (contract.ServiceCollection == null)
            {
                Children.Clear();
                Children.Add(new ContentPage
                {
                    Content = new Label
                    {
                        Text = "На данном тарифном плане услуг не предусмотрено",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                });
                return;
            }

            Children.Clear();

            _serviceCategory.Clear();
            // An empty list reaches this point only when the fetch above also returned no
            // services; that case falls to the placeholder page in the else branch.
            if (contract.ServiceCollection.Count != 0)
            {
                // Codes are tried as the strings "1" to "7"; a service whose Type is any other
                // string, such as "8", matches none of them and gets no tab.
                for (var i = 1; i <= 7; i++)
                {
                    var serviceList = GetServicesList(contract.ServiceCollection, i.ToString());
                    if (serviceList.Count != 0)
                        _serviceCategory.Add(new ServiceCategory
                        {
                            Category = Service.CategoryName(i.ToString()),
                            ServiceList = serviceList
                        });
                }

                foreach (var category in _serviceCategory)
                {
                    // This test depends on Service.CategoryName returning exactly "Megogo" for one
                    // of the codes.
                    if (category.Category == "Megogo")
                    {
                        var page = new MegogoPage
                        {
                            BindingContext = category.ServiceList.FirstOrDefault(),
                            ContractId = contract.Id
                            
                        };
                        page.Update += PageOnUpdate;
                        Children.Add(page);
                        // Returning here ends the loop, so categories after the Megogo one get no
                        // tab and ServiceCell.ContractId below is left unchanged on this path.
                        return;
                    }

                    var servicesPage = new ServicesPage
                    {
                        BindingContext = category
                    };

                    servicesPage.Update += PageOnUpdate;
                    servicesPage.UpdateService += PageOnUpdateService;
                    Children.Add(servicesPage);
                }
                // Static, so after each build it holds the id of the contract built last.
                ServiceCell.ContractId = contract.Id;
            }
            else
                Children.Add(new ContentPage
                {
                    Content = new Label
                    {
                        Text = "На данном тарифном плане услуг не предусмотрено",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                });
        }

        /// <summary>
        /// Refreshes at once and again 15000 ms later; UpdateServices is not awaited, so the second
        /// refresh starts after the delay whether or not the first has finished.
        /// </summary>
        private async void PageOnUpdateService(object sender, EventArgs eventArgs)
        {
            UpdateServices();
            await Task.Delay(15000);
            UpdateServices();
        }
        /// <summary>
        /// Always fetches services again, ignoring any cached collection, then rebuilds every tab;
        /// a null result from the API keeps the tabs shown.
        /// </summary>
        public async void UpdateServices()
        {
            var contract = BindingContext as ContractCommon;
            if (contract == null)
                return;
            LoadingView.IsVisible = true;
            contract.ServiceCollection = await ApiClient.GetServicesInfo(contract.AccountId, contract.Id, contract.City);
            

         
            LoadingView.IsVisible = false;
            if (contract.ServiceCollection == null)
                return;

            Children.Clear();

            _serviceCategory.Clear();


            // Same grouping as in the binding handler; a change to the category codes has to be
            // made in both places.
            for (var i = 1; i <= 7; i++)
            {
                var serviceList = GetServicesList(contract.ServiceCollection, i.ToString());
                if (serviceList.Count != 0)
                    _serviceCategory.Add(new ServiceCategory
                    {
                        Category = Service.CategoryName(i.ToString()),
                        ServiceList = serviceList
                    });
            }
            foreach (var category in _serviceCategory)
            {
                if (category.Category == "Megogo")
                {
                    var page = new MegogoPage
                    {
                        BindingContext = category.ServiceList.FirstOrDefault(),
                        ContractId = contract.Id
                    };
                    page.Update += PageOnUpdate;
                    Children.Add(page);
                    // As in the binding handler, tabs for categories after the Megogo one are not
                    // added and ServiceCell.ContractId is not set.
                    return;
                }

                var servicesPage = new ServicesPage
                {
                    BindingContext = category
                };

                servicesPage.Update += PageOnUpdate;
                servicesPage.UpdateService += PageOnUpdateService;
                Children.Add(servicesPage);
            }
            ServiceCell.ContractId = contract.Id;
        }

        /// <summary>
        /// Raised by child pages; asks App to refresh the balance, then starts a full service
        /// refetch and tab rebuild.
        /// </summary>
        private void PageOnUpdate(object sender, EventArgs eventArgs)
        {
            App.UpdateBalance();
            UpdateServices();
        }

        /// <summary>
        /// A service with a null Type counts as type "7". The string comparison is exact, so a Type
        /// of "07" matches no category.
        /// </summary>
        private static List<Service> GetServicesList(IEnumerable<Service> serviceInfoList, string type)
        {
            return serviceInfoList.Where(serviceInfo => (serviceInfo.Type ?? "7") == type).ToList();
        }
    }
}
