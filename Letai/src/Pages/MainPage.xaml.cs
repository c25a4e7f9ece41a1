/*
 * Signs the user in, shows their accounts in a master-detail shell and routes the side menu. The
 * constructor starts GetClient, which tries saved credentials, then sign-in by the mobile
 * network's phone number (the "imsi" path), then one more login call, and finally shows a login
 * form whose sign-in event runs GetClient again. After a successful sign-in, GetClientInfo loads
 * the Client and picks an account view, the toolbar is rebuilt with a news indicator, the push
 * token is sent, a speed test may start, and on Android a pending payment push may open. The
 * Client, the Menu list whose last entry is the sign-out item, and CrossSettings keys such as
 * isImsiAuth, pushClicked and imsiAlertShown are shared between these steps. Menu selection
 * dispatches on each item's Type: null means sign-out and string opens an external link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Letai.Api;
using Letai.Helpers;
using Letai.Interfaces;
using Letai.PelvitixModels;
using Letai.Models;
using Letai.Views;
#region Nugets
using Plugin.Settings;
using Client = Letai.PelvitixModels.Client;
using MenuItem = Letai.Models.MenuItem;
#endregion

using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class MainPage : MasterDetailPage
    {
        /// <summary>
        /// Stays true until Authorization shows the login form. GetClient tries network sign-in
        /// only while it is true, so once the form has been shown, later GetClient calls skip that
        /// step.
        /// </summary>
        private bool _isLoading = true;

        public MainPage()
        {
            InitializeComponent();
            // GetClient is async void, so this catch only sees exceptions thrown before its first
            // await; anything later is not caught here.
            try
            {
                GetClient(Settings.Login, Settings.Password);
                LoadMenu();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Bound to MenuView. Its last entry is always the sign-out item, because GetClientInfo
        /// reaches it as Menu[Menu.Count - 1].
        /// </summary>
        private List<MenuItem> Menu { get; set; }
        /// <summary>
        /// Set by GetClientInfo from the API and cleared to null on sign-out. The toolbar, the
        /// accounts picker, the loyalty entry and the balance updates all read it.
        /// </summary>
        private Client Client { get; set; }

        private void LoadMenu()
        {
            // The selection handler dispatches on Type: MainPage pops to root, string opens a link
            // in the browser, and any other type is created as a page.
            Menu = new List<MenuItem> 
            {
                new MenuItem {Text = Messages.Home, ImageSourse = "MenuHome.png", Type = typeof(MainPage), IsVisible = true},
                new MenuItem {Text = Messages.Ussd, ImageSourse = "MenuUssd.png", Type = typeof(UssdPage), IsVisible = true},
                new MenuItem {Text = Messages.LoyalityProgram, ImageSourse = "MenuLoyality.png", Type = typeof(LoyalityMainPage), IsVisible = true},
                new MenuItem {Text = Messages.Settings, ImageSourse = "MenuSettings.png", Type = typeof(SettingsPage), IsVisible = true},
                new MenuItem {Text = "Сертификаты", ImageSourse = "MenuLoyality.png", Type = typeof(CertificatePage), IsVisible = true},
                new MenuItem {Text = "Страхование", ImageSourse = "MenuLoyality.png", Type = typeof(string), IsVisible = true},
                new MenuItem {Text = Messages.Offices, ImageSourse = "MenuOffices.png", Type = typeof(OfficesPage), IsVisible = true},
                new MenuItem {Text = Messages.CameraRecorders, ImageSourse = "MenuCameras.png", Type = typeof(VideoPageList), IsVisible = true},
                new MenuItem {Text = Messages.Help, ImageSourse = "MenuHelp.png", Type = typeof(HelpPage), IsVisible = true},
                new MenuItem {Text = Messages.AboutTheApp, ImageSourse = "MenuInfo.png", Type = typeof(AboutTheAppPage), IsVisible = true},
            };

            // This iOS-only entry is added before the sign-out entry, so sign-out stays last.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Menu.Add(new MenuItem {Text = "Виджет", ImageSourse = "MenuWidget.png", Type = typeof(WidgetSettingPage), IsVisible = true});
            }

            // It has no Type on purpose: MenuView_OnItemSelected treats a null Type as sign-out.
            // It must remain the last entry, because GetClientInfo makes it visible by index.
            Menu.Add(new MenuItem {Text = "Выйти из учетной записи", ImageSourse = "MenuExit.png"});
            MenuView.ItemsSource = Menu;
        }

        private void SendNotification()
        {
            // Registers the push token through the platform service. It is called after each
            // successful sign-in, by both the login path and the network path.
            DependencyService.Get<INotification>().SendToken();
        }

        private static void SendLocalNotification()
        {
        }

       /// <summary>
       /// Runs only when the speed test is enabled and the connection is mobile. isImsi is 1 after
       /// network sign-in and 0 after login and password. Both values are stored under GpsLogin and
       /// GpsIsImsi before the test starts, and any exception is swallowed.
       /// </summary>
       private static void CheckSpeed(string login, int isImsi)
        {
            try
            {
                if (Settings.SpeedTest == false)
                {
                    return;
                }

                // Refreshes the connection state so that IsConnected and Type below describe the
                // current connection.
                DependencyService.Get<INetworkConnection>().CheckConnection();
                if (DependencyService.Get<INetworkConnection>().IsConnected && DependencyService.Get<INetworkConnection>().Type == "MOBILE")
                {
                    CrossSettings.Current.AddOrUpdateValue("GpsLogin", login);
                    CrossSettings.Current.AddOrUpdateValue("GpsIsImsi", isImsi);
                    DependencyService.Get<ISpeedTest>().StartTest(login, isImsi);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Tries sign-in in this order: a no-network notice, saved credentials, network sign-in,
        /// one more login call, then the login form. It is async void, so callers such as
        /// SignInEvent and UpdateBalance cannot await it; they put a LoadingView in place while it
        /// runs.
        /// </summary>
        private async void GetClient(string login, string password)
        {
            // When offline, it stops here without showing the form and leaves _isLoading
            // unchanged, so network sign-in can still run on a later call.
            if (!ApiClient.IsNetworkAvailable)
            {
                ContentLayout.Children.Clear();
                var networkLabel = new Label { Text = "Отсутствует соединение с интернет..." };
                networkLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                networkLabel.HorizontalTextAlignment = TextAlignment.Center;
                networkLabel.VerticalTextAlignment = TextAlignment.Center;
                var netStack = new StackLayout
                {
                    Children = {networkLabel}
                };
                netStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
                netStack.VerticalOptions = LayoutOptions.CenterAndExpand;

                ContentLayout.Children.Add(netStack);
                return;
            }

            // Reset before each attempt, so the flag ends up true only when the network path below
            // succeeds.
            CrossSettings.Current.AddOrUpdateValue<bool>("isImsiAuth", false);
            // Runs only when credentials are saved, but it authenticates the login and password
            // passed in, which from SignInEvent are the typed values. A rejected login shows its
            // error and falls through to network sign-in.
            if (!string.IsNullOrEmpty(Settings.Login) && !string.IsNullOrEmpty(Settings.Password))
                if (await AuthByLogin(login, password))
                    return;

            // Network sign-in asks the API whether the device's mobile connection identifies a
            // subscriber, and needs no credentials.
            if (Settings.SignInLte && _isLoading)
            {
                var apiAuthImsi = await ApiClient.IsAuthorizationImsi();
                if (apiAuthImsi != null && apiAuthImsi.Status)
                {
                    // CurrentPhone is shown with a +7 prefix, while the raw value is stored and
                    // passed on, because contract phones are compared without the prefix.
                    LoginLabel.Text = "+7" + apiAuthImsi.CurrentPhone;
                    CrossSettings.Current.AddOrUpdateValue("imsiPhone", apiAuthImsi.CurrentPhone);
                    CrossSettings.Current.AddOrUpdateValue("isImsiAuth", true);
                    // Passing the phone makes GetClientInfo show the contract with that number
                    // instead of the first mobile account.
                    await GetClientInfo(apiAuthImsi.CurrentPhone);
                    SendNotification();
                    CheckSpeed(apiAuthImsi.CurrentPhone, 1);
                    // ShowImsiAlert sets this flag itself, so the explanation appears only once
                    // per install.
                    if (!CrossSettings.Current.GetValueOrDefault("imsiAlertShown", false))
                        ShowImsiAlert();
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        DependencyService.Get<IWidget>().IsAuthorizationImsi(true);
                    }

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // On Android, a payment push tapped before sign-in is handled only after
                        // the account has loaded.
                        DoPaymentpush();
                    }

                    return;
                }
            }

            // This is the second login attempt. It runs when no credentials are saved, so the first
            // was skipped, and network sign-in was skipped or failed. With empty values it still
            // calls the API, and a failure falls through to the login form.
            if ((string.IsNullOrEmpty(Settings.Login) || string.IsNullOrEmpty(Settings.Password)) && await AuthByLogin(login, password))
                return;
            // Reached when every earlier attempt failed or was skipped.
            Authorization();
        }

        /// <summary>
        /// Returns true only when the response has a success status. A null response returns false
        /// with no message, and a rejected status shows ErrorText before returning false.
        /// Credentials are saved only when SavePassword is on, so with it off the next start has
        /// nothing saved and skips the first attempt in GetClient.
        /// </summary>
        private async Task<bool> AuthByLogin(string login, string password)
        {
            var apiAuth = await ApiClient.IsAuthorization(login, password);
            if (apiAuth == null)
                return false;
            if (apiAuth.Status)
            {
                if (Settings.SavePassword)
                {
                    Settings.Login = login;
                    Settings.Password = password;
                }
                LoginLabel.Text = login;
                // A null phone makes GetClientInfo pick the first mobile account.
                await GetClientInfo(null);
                SendNotification();
                CheckSpeed(login, 0);
                if (Device.RuntimePlatform == Device.iOS)
                {
                    DependencyService.Get<IWidget>().IsAuthorizationImsi(false);
                }

                if (Device.RuntimePlatform == Device.Android)
                {
                    DoPaymentpush();
                }
                return true;
            }
            await MainContentPage.DisplayAlert("Ошибка!", apiAuth.ErrorText, Messages.Ok);
            return false;
        }

        /// <summary>
        /// Acts only when a push was tapped. The flag is cleared first so that the payment page
        /// opens once. A "pay" push opens PaymentPage for the stored account id; any other page
        /// value removes the stored push keys instead.
        /// </summary>
        private async void DoPaymentpush()
        {
            if (!CrossSettings.Current.GetValueOrDefault("pushClicked", false))
                return;

            CrossSettings.Current.AddOrUpdateValue<bool>("pushClicked", false);
            var page = CrossSettings.Current.GetValueOrDefault<string>("pushPage", null);
            if (page == "pay")
                await Detail.Navigation.PushAsync(new PaymentPage(CrossSettings.Current.GetValueOrDefault<string>("pushAccountId", null)));
            else
            {
                ClearPush();
            }
        }

        /// <summary>
        /// Removes the values stored for a tapped push. Authorization also calls it, so a push
        /// tapped before sign-in is dropped.
        /// </summary>
        private void ClearPush()
        {
            CrossSettings.Current.Remove("pushPage");
            CrossSettings.Current.Remove("pushPayEmail");
            CrossSettings.Current.Remove("pushPayAmmount");
            CrossSettings.Current.Remove("pushAccountId");
        }

        /// <summary>
        /// Loads the client and chooses the account view. With imsiNum it scans every contract of
        /// every account and shows the first contract whose phone equals it. If none matches, it
        /// shows the first account with no phone. Without imsiNum it shows the first account whose
        /// Type is Mobile, with that account's first contract phone, or else the first account.
        /// Example: accounts [A non-mobile, B mobile with phone 9001234567] and no imsiNum show B
        /// with 9001234567.
        /// </summary>
        private async Task GetClientInfo(string imsiNum)
        {
            // Makes the sign-out entry visible once signed in; the sign-out handler hides it
            // again.
            Menu[Menu.Count - 1].IsVisible = true;
            Client = await ApiClient.GetClient();

            // A client without accounts gets the same notice as a failed request.
            if (Client != null && Client.Status && Client.AccountsList?.Count > 0)
            {
                var accountMain = Client.AccountsList.First();
                string phoneNumber = null;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Awaited, so the widget data is sent before the account view is built.
                    await SendInfoToIosWidget();
                }

                UserLabel.Text = Client.Name;
                // Runs after Client is set, so the accounts button and the news check are
                // included. It is async void, so the toolbar may finish after this method has
                // moved on.
                ToolbarItemsAdd();
                foreach (var account in Client.AccountsList)
                {
                    if (!string.IsNullOrEmpty(imsiNum))
                    {
                        foreach (var contractType in account.ContractTypesList)
                        {
                            foreach (var contractCommon in contractType.ContractCollection)
                            {
                                if (!string.IsNullOrEmpty(contractCommon.Phone) && contractCommon.Phone == imsiNum)
                                {
                                    SelectedAccount(account, contractCommon.Phone);
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (account.Type == Messages.Mobile)
                        {
                            accountMain = account;
                            // First throws if this mobile account has no contract types or no
                            // contracts.
                            phoneNumber = account.ContractTypesList.First().ContractCollection.First().Phone;
                            break;
                        }
                    }
                }

                SelectedAccount(accountMain, phoneNumber);
            }
            else
            {
                // The same notice covers a failed request, a false Status and an empty account
                // list.
                ContentLayout.Children.Clear();
                ContentLayout.Children.Add(new Label
                {
                    Text = "Сервис временно недоступен, пожалуйста, повторите попытку позже...",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                });
            }
        }

       /// <summary>
       /// Replaces the content with the login form and wires its events. A pending push is dropped,
       /// and _isLoading becomes false so that later GetClient calls skip network sign-in.
       /// </summary>
       private void Authorization()
        {
            ContentLayout.Children.Clear();
            // When Client is null, as after sign-out, only the Android settings and exit items are
            // added.
            ToolbarItemsAdd();
            MainContentPage.Title = Messages.Authorization;
            var authView = new AuthView();
            authView.SignInEvent += SignInEvent;
            authView.RecoveryEvent += RecoveryEvent;
            authView.RegistrationEvent += RegistrationEvent;
            ContentLayout.Children.Add(authView);
            CrossSettings.Current.AddOrUpdateValue<bool>("pushClicked", false);
            ClearPush();
            _isLoading = false;
        }

        /// <summary>
        /// Opens on the detail stack, so the back button returns to the login form.
        /// </summary>
        private async void RecoveryEvent(object sender, EventArgs eventArgs)
        {
            await Detail.Navigation.PushAsync(new PasswordResetPage());
        }

        /// <summary>
        /// Also opens on the detail stack, like password recovery.
        /// </summary>
        private async void RegistrationEvent(object sender, EventArgs eventArgs)
        {
            await Detail.Navigation.PushAsync(new RegistrationTypePage());
        }

        /// <summary>
        /// Sends one account's summary to the iOS widget. If the user chose a widget account, the
        /// stored value is matched first against account ids, which send the balance only with the
        /// mobile flag false, and then against phones of mobile accounts, which also send minutes,
        /// SMS and traffic with the flag true. If nothing is chosen or nothing matches, the first
        /// account is sent instead. Credentials from settings go with the data, and every exception
        /// is swallowed.
        /// </summary>
        private static async Task SendInfoToIosWidget()
        {
            try
            {
                var account = await ApiClient.GetClientForWidget();
                if (account != null && account.Status)
                {
                    var iosWidgetClient =
                        CrossSettings.Current.GetValueOrDefault<string>("iosWidgetAccount", null);

                    DependencyService.Get<IWidget>().IsWidgetEnabled(true);
                    // The stored choice may be either an account id or a phone number, so both are
                    // checked.
                    if (iosWidgetClient != null)
                    {
                        foreach (var clientAccount in account.AccountsList)
                        {
                            if (iosWidgetClient == clientAccount.Id)
                            {
                                // Non-mobile accounts have no usage counters, so empty strings are
                                // sent for them.
                                DependencyService.Get<IWidget>().ShareWidgetInfo(iosWidgetClient, clientAccount.Balance + " ₽", "", "", "", false, Settings.Login, Settings.Password);
                                return;
                            }

                            if (clientAccount.Type == Messages.Mobile)
                            {
                                foreach (var contractType in clientAccount.ContractTypesList)
                                {
                                    foreach (var contractCommon in contractType.ContractCollection)
                                    {
                                        if (iosWidgetClient == contractCommon.Phone)
                                        {
                                            var widgetAccount = contractCommon.Phone;
                                            var balanceInfo = await ApiClient.GetBalanceInfo(widgetAccount, null, null);
                                            var widgetBalance = clientAccount.Balance + " ₽";
                                            // A null counter is shown as the per-tariff text;
                                            // otherwise the number gets a unit. Example:
                                            // WidgetMinutes 120 gives "120 МИН".
                                            var widgetMinutes = balanceInfo.WidgetMinutes == null ? "по тарифу" : balanceInfo.WidgetMinutes + " МИН";
                                            var widgetTraffic = balanceInfo.WidgetTraffic == null ? "по тарифу" : balanceInfo.WidgetTraffic + " МБ";
                                            var widgetSms = balanceInfo.WidgetSms == null ? "по тарифу" : balanceInfo.WidgetSms + " СМС";
                                            DependencyService.Get<IWidget>().ShareWidgetInfo("+7" + widgetAccount, widgetBalance, widgetMinutes, widgetSms, widgetTraffic, true, Settings.Login, Settings.Password);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                   
                   // Every path in this body returns, so only the first account is used. A mobile
                   // account with contracts sends its first contract. A non-mobile account, or a
                   // mobile one with no contracts, sends the account id with its balance.
                   foreach (var clientAccount in account.AccountsList)
                    {
                        if (clientAccount.Type == Messages.Mobile)
                        {
                            foreach (var contractType in clientAccount.ContractTypesList)
                            {
                                foreach (var contractCommon in contractType.ContractCollection)
                                {
                                    var widgetAccount = contractCommon.Phone;
                                    var balanceInfo = await ApiClient.GetBalanceInfo(widgetAccount, null, null);
                                    var widgetBalance = clientAccount.Balance + " ₽";
                                    var widgetMinutes = balanceInfo.WidgetMinutes == null ? "по тарифу" : balanceInfo.WidgetMinutes + " МИН";
                                    var widgetTraffic = balanceInfo.WidgetTraffic == null ? "по тарифу" : balanceInfo.WidgetTraffic + " МБ";
                                    var widgetSms = balanceInfo.WidgetSms == null ? "по тарифу" : balanceInfo.WidgetSms + " СМС";
                                    DependencyService.Get<IWidget>().ShareWidgetInfo("+7" + widgetAccount, widgetBalance, widgetMinutes, widgetSms, widgetTraffic, true, Settings.Login, Settings.Password);
                                    return;
                                }
                            }
                        }

                        DependencyService.Get<IWidget>().ShareWidgetInfo(clientAccount.Id, clientAccount.Balance + " ₽", "", "", "", false, Settings.Login, Settings.Password);
                        return;
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// AuthView passes the credentials as the sender, a string array of login then password.
        /// Any other sender is ignored.
        /// </summary>
        private void SignInEvent(object sender, EventArgs eventArgs)
        {
            var credentials = sender as string[];
            if (credentials == null)
                return;

            ContentLayout.Children.Clear();
            ContentLayout.Children.Add(new LoadingView { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand });
            GetClient(credentials[0], credentials[1]);
        }

        /// <summary>
        /// Replaces the content with the view for one account. Mobile accounts get a contract view
        /// for the given phone; all others get a general account view.
        /// </summary>
        private void SelectedAccount(Account account, string phone)
        {
            ContentLayout.Children.Clear();
            if (account.Type == Messages.Mobile)
                AddMobileView(account, phone);
            else
                AddAccountView(account);
        }

        /// <summary>
        /// The break leaves only the inner loop, so if later contract types also contain a matching
        /// phone, the later match overwrites the earlier one. If nothing matches, the content stays
        /// empty after SelectedAccount cleared it.
        /// </summary>
        private void AddMobileView(Account account, string phone)
        {
            ContractCommon contract = null;
            foreach (var contractType in account.ContractTypesList)
            {
                foreach (var c in contractType.ContractCollection)
                {
                    if (c.Phone == phone)
                    {
                        contract = c;
                        break;
                    }
                }
            }

            if (contract == null)
                return;
            // The phone is parsed as an integer and grouped for the title. Example: "9001234567"
            // becomes "900-123-45-67". Text that is not a number makes Convert.ToInt64 throw.
            MainContentPage.Title = Convert.ToInt64(contract.Phone).ToString("###-###-##-##");
            ContentLayout.Children.Add(new MobileAccountView(contract) { BindingContext = account });
        }

        private void AddAccountView(Account account)
        {
            MainContentPage.Title = account.Id;
            ContentLayout.Children.Add(new AccountView { BindingContext = account });
        }

        /// <summary>
        /// Rebuilds the toolbar from scratch. When signed in, it adds the accounts picker and then
        /// the news items from CheckNews, which it awaits. On Android the settings and exit items
        /// are appended last. It is async void, so callers do not wait for it to finish.
        /// </summary>
        private async void ToolbarItemsAdd()
        {
            MainContentPage.ToolbarItems.Clear();
            if (Client != null)
            {
                MainContentPage.ToolbarItems.Add(new ToolbarItem
                {
                    Icon = "Expand.png",
                    Order = ToolbarItemOrder.Primary,
                    Command = new Command(AccountsListClick)
                });

                await CheckNews();
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                MainContentPage.ToolbarItems.Add(new ToolbarItem
                {
                    Text = Messages.Settings,
                    Order = ToolbarItemOrder.Secondary,
                    Priority = 0,
                    Command = new Command(() =>
                    {
                        // Setting SelectedItem raises MenuView_OnItemSelected, so this goes
                        // through the same navigation as the menu's settings entry.
                        MenuView.SelectedItem = new MenuItem { Type = typeof(SettingsPage) };
                    })
                });

                MainContentPage.ToolbarItems.Add(new ToolbarItem
                {
                    Text = Messages.Exit,
                    Order = ToolbarItemOrder.Secondary,
                    Priority = 1,
                    Command = new Command(() =>
                    {
                        // Uses the back-button path, which asks for confirmation before closing.
                        OnBackButtonPressed();
                    })
                });
            }
        }

        /// <summary>
        /// The news page raises ShowNews so that the toolbar, and with it the news icon, is rebuilt
        /// after news has been viewed.
        /// </summary>
        private async void GetNewslist()
        {
            NewsPage newsPage = new NewsPage();
            newsPage.ShowNews += ShowNews;
            await MainContentPage.Navigation.PushAsync(newsPage);
        }

        public void ShowNews(object sender, EventArgs e)
        {
            // ToolbarItemsAdd clears the items itself too, and then adds them again.
            MainContentPage.ToolbarItems.Clear();
            ToolbarItemsAdd();
        }

        /// <summary>
        /// Adds one news item, with the notification icon if any news has Status 0 and the plain
        /// icon otherwise. Example: statuses [1, 0, 1] stop at the second entry and add a single
        /// notification item. If the request fails or returns nothing, only Android gets news and
        /// refresh items, with the order swapped.
        /// </summary>
        private async Task CheckNews()
        {
            var news = await ApiClient.GetNews();

            if (news != null && news.Status && news.NewsList.Count != 0)
            {
                bool hasUnreadNews = false;

                foreach (var n in news.NewsList)
                {
                    if (n.Status == 0)
                    {
                        MainContentPage.ToolbarItems.Add(new ToolbarItem
                        {
                            Text = Messages.News,
                            Icon = "NewsNotification.png",
                            Order = ToolbarItemOrder.Primary,
                            Command = new Command(GetNewslist)
                        });

                        hasUnreadNews = true;
                        break;
                    }
                }

                if (!hasUnreadNews)
                {
                    MainContentPage.ToolbarItems.Add(new ToolbarItem
                    {
                        Text = Messages.News,
                        Icon = "NoNewsNotification.png",
                        Order = ToolbarItemOrder.Primary,
                        Command = new Command(GetNewslist)
                    });
                }

                if (Device.RuntimePlatform == Device.Android)
                {
                    MainContentPage.ToolbarItems.Add(new ToolbarItem
                    {
                        Text = Messages.Refresh,
                        Icon = "Refresh3.png",
                        Order = ToolbarItemOrder.Secondary,
                        Command = new Command(UpdateBalance)
                    });
                }
            }
            else
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    MainContentPage.ToolbarItems.Add(new ToolbarItem
                    {
                        Text = Messages.Refresh,
                        Icon = "Refresh3.png",
                        Order = ToolbarItemOrder.Primary,
                        Command = new Command(UpdateBalance)
                    });

                    MainContentPage.ToolbarItems.Add(new ToolbarItem
                    {
                        Text = Messages.News,
                        Icon = "NoNewsNotification.png",
                        Order = ToolbarItemOrder.Secondary,
                        Command = new Command(GetNewslist)
                    });
                }
            }
        }

        /// <summary>
        /// Offers every contract phone of mobile accounts, then every non-mobile account id, as
        /// action sheet choices. The chosen text is matched back by building the same strings
        /// again. The phone lookup checks contractType.Type, while the list is built from
        /// account.Type.
        /// </summary>
        private async void AccountsListClick()
        {
            if (Client.AccountsList == null)
                return;
            var accountsList = Client.AccountsList.Where(account => account.Type == Messages.Mobile).
                SelectMany(account => account.ContractTypesList, (account, contractType) => new { account, contractType })
                  .SelectMany(entry => entry.contractType.ContractCollection,
                      (entry, contract) => new
                      {
                          entry.account, phone = $"Телефон: {Convert.ToInt64(contract.Phone):+7 ###-###-##-##}"
                      })
                  .Select(entry => string.Format("{0}", entry.phone));
            // The LINQ query is not an IList, so it is copied into a list that can take the
            // account entries appended below.
            var list = accountsList as IList<string> ?? accountsList.ToList();
            foreach (var account in Client.AccountsList)
            {
                if (account.Type != Messages.Mobile)
                {
                    list.Add("Лицевой: " + account.Id);
                }
            }
            // Returns the chosen button text, or null when the sheet is dismissed.
            var selected = await DisplayActionSheet("Выберите номер телефона или лицевой счет", Messages.Cancel, null, list.ToArray());
            if (string.IsNullOrEmpty(selected))
                return;
            if (selected.Contains("Телефон:"))
            {
                foreach (var account in Client.AccountsList)
                {
                    foreach (var contractType in account.ContractTypesList)
                    {
                        if (contractType.Type != Messages.Mobile)
                            continue;

                        foreach (var c in contractType.ContractCollection)
                        {
                            // This string must be formatted exactly like the list entries above,
                            // or no phone will match. Example: 9001234567 gives "Телефон: +7
                            // 900-123-45-67". The break leaves only this inner loop.
                            if (selected != string.Format("Телефон: {0:+7 ###-###-##-##}", Convert.ToInt64(c.Phone))) continue;
                            SelectedAccount(account, c.Phone);
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (var account in Client.AccountsList)
                {
                    if (selected == "Лицевой: " + account.Id)
                    {
                        SelectedAccount(account, null);
                        break;
                    }
                }
            }
        }

      /// <summary>
      /// Closes the menu, clears the selection and then dispatches on the item's Type. Clearing the
      /// selection lets the same entry be chosen again.
      /// </summary>
      private async void MenuView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            IsPresented = false;

            var listSender = sender as ListView;
            if (listSender == null)
                return;

            var menuItem = e.SelectedItem as MenuItem;
            // Clearing the selection raises this handler again with a null item, which returns at
            // the null check below.
            listSender.SelectedItem = null;

            if (menuItem == null)
                return;

            // Переход на главную страницу
            if (menuItem.Type == typeof(MainPage))
            {
                await MainContentPage.Navigation.PopToRootAsync();
                return;
            }

            // Выход из учетной записи
            if (menuItem.Type == null)
            {
                var answer = await DisplayAlert(null, "Выйти из учетной записи?", "Выйти", Messages.Cancel);
                if (!answer)
                    return;

                // Sign-out clears the saved credentials, so the next start skips the first login
                // attempt.
                Settings.Password = Settings.Login = string.Empty;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    DependencyService.Get<IWidget>().IsWidgetEnabled(false);
                }
                Client = null;
                menuItem.IsVisible = false;
                Authorization();
                return;
            }

            // Переход на страницу "Бонусная программа"
            if (menuItem.Type == typeof(LoyalityMainPage))
            {
                // The loyalty program needs a signed-in client; without one, the tap is ignored.
                if (Client == null)
                    return;

                var loyalityAccount = await ApiClient.LoyalityGetAccount();
                // A failed request, a false Status or an Id of 0 all count as having no loyalty
                // account, so the registration page is opened with the current client.
                if (loyalityAccount == null || !loyalityAccount.Status || loyalityAccount.Id == 0)
                {
                    // Pops before pushing so that the new page replaces the one on top instead of
                    // stacking on it.
                    await MainContentPage.Navigation.PopAsync();
                    await MainContentPage.Navigation.PushAsync(new LoyalityRegistrationPage(Client));
                }
                else
                {
                    if (Client.AccountsList != null)
                    {
                        foreach (Account account in Client.AccountsList)
                        {
                            foreach(ContractType contractType in account.ContractTypesList)
                            {
                                foreach (ContractCommon contract in contractType.ContractCollection)
                                {
                                    // Loads the services one contract at a time, one request each,
                                    // before the page opens, and stores them on the shared
                                    // Client's contracts.
                                    contract.ServiceCollection = await ApiClient.GetCurrentServices(contract.AccountId, contract.Id, contract.City);
                                }
                            }
                        }

                        loyalityAccount.Client = Client;
                    }
                    await MainContentPage.Navigation.PopAsync();
                    await MainContentPage.Navigation.PushAsync(new LoyalityMainPage { BindingContext = loyalityAccount });
                }

                return;
            }

            // The string type marks the menu entry that opens an external web page instead of an
            // app page.
            if (menuItem.Type == typeof(String))
            {
                Device.OpenUri(new Uri("http://insurance.example/insurance?utm_source=partner&utm_medium=app&utm_campaign=insurance"));
                return;
            }

            await MainContentPage.Navigation.PopAsync();
            // Type must be a Page with a parameterless constructor, because Activator creates it
            // without arguments.
            await MainContentPage.Navigation.PushAsync((Page)Activator.CreateInstance(menuItem.Type));
        }


        /// <summary>
        /// Copies new balances onto the matching accounts in Client by AccountId and skips entries
        /// with a null id. Nothing is rebuilt except the iOS widget. If Client is null, the
        /// exception is swallowed.
        /// </summary>
        public async void UpdateBalanceWithoutReload()
        {
            try
            {
                var updateInfo = await ApiClient.Update();
                if (updateInfo == null || !updateInfo.RequestStatus)
                    return;

                foreach (var accountUpdate in updateInfo.AccountBalanceList)
                {
                    foreach (var account in Client.AccountsList)
                    {
                        if (accountUpdate.AccountId != null && accountUpdate.AccountId == account.Id)
                            account.Balance = accountUpdate.Balance;
                    }
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await SendInfoToIosWidget();
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Applies the same balance update and then reloads everything through GetClient with the
        /// saved credentials. If the update request fails, it returns without reloading. Any
        /// exception clears the content and still reloads.
        /// </summary>
        public async void UpdateBalance()
        {
            try
            {
                var updateInfo = await ApiClient.Update();
                if (updateInfo == null || !updateInfo.RequestStatus)
                    return;

                foreach (var accountUpdate in updateInfo.AccountBalanceList)
                {
                    foreach (var account in Client.AccountsList)
                    {
                        if (accountUpdate.AccountId != null && accountUpdate.AccountId == account.Id)
                            account.Balance = accountUpdate.Balance;
                    }
                }

                ContentLayout.Children.Clear();
                ContentLayout.Children.Add(new LoadingView { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand });
                // If no credentials are saved, GetClient falls back to its network sign-in and
                // login form steps.
                GetClient(Settings.Login, Settings.Password);
            }
            catch
            {
                ContentLayout.Children.Clear();
                GetClient(Settings.Login, Settings.Password);
            }
        }

        /// <summary>
        /// Returning true keeps the platform from acting on the back press; IsExit decides what
        /// happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            IsExit();
            return true;
        }

        /// <summary>
        /// Asks for confirmation only at the root of the detail stack, and on Android closes the
        /// app through the platform service. A declined prompt returns early. In every other case
        /// the base back handler runs.
        /// </summary>
        private async void IsExit()
        {
            if (Detail.Navigation.NavigationStack.Count == 1)
            {
                var answer = await DisplayAlert("", "Вы действительно хотите выйти из приложения?", "Выйти", Messages.Cancel);
                if (!answer)
                    return;

                if (Device.RuntimePlatform == Device.Android)
                {
                    DependencyService.Get<ICloseApplication>().CloseApp();
                }
            }

            base.OnBackButtonPressed();
        }

        /// <summary>
        /// The flag is set before the alert appears, so the alert is not shown again even if it is
        /// dismissed. Choosing the details button opens a second alert with support information.
        /// </summary>
        private async void ShowImsiAlert()
        {
            CrossSettings.Current.AddOrUpdateValue("imsiAlertShown", true);
            var answer = await DisplayAlert("Увaжаемый пользователь!", "Вы авторизовались через сеть 4G по номеру телефона. Вам доступна информация и управление только по данному номеру телефона. Для доступа ко всем вашим лицевых счетам, пожалуйста, авторизуйтесь с помощью логина и пароля от личного кабинета", "Подробнее", "Ок");
            if (answer)
            {
                await DisplayAlert("", "Если Вы ранее регистрировались в личном кабинете, но не помните свой логин, обратитесь в службу поддержки по телефону +7(000)000-00-00. Для восстановления пароля перейдите на вкладку «Забыли пароль?»", "Ок");
            }
        }
    }
}
