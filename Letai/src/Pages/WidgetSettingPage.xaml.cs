/*
 * Fills a picker from the client's accounts and, on confirmation, sends the chosen account's
 * balance data to the platform widget service and saves the choice. GetAccountList runs from the
 * constructor and again whenever the binding context changes, and each run replaces _client. The
 * OK handler reads that same _client, so the client must load first. Mobile accounts add each
 * non-empty contract phone to the picker, and other accounts add their Id.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Letai.Interfaces;
using System.Collections.Generic;
using Letai.PelvitixModels;
using Xamarin.Forms;
using Plugin.Settings;

namespace Letai.Pages
{
	public partial class WidgetSettingPage : ContentPage
	{
		Client _client = new Client();

		public WidgetSettingPage()
		{
			InitializeComponent ();
			WidgetPicker.Items.Clear ();
			GetAccountList ();
		}

		private void WidgetSettingPage_OnBindingContextChanged(object sender, EventArgs e)
		{
			// Clearing first keeps a repeated run from adding duplicate entries.
			WidgetPicker.Items.Clear ();
			GetAccountList ();
		}

		public async void GetAccountList()
		{
			List<string> accountList = new List<string>();
			_client = await ApiClient.GetClientForWidget();
			// A null client or a false Status leaves the picker empty.
			if (_client != null && _client.Status)
			{
				foreach (var account in _client.AccountsList)
				{
					if (account.Type == Messages.Mobile)
					{
						foreach (var type in account.ContractTypesList)
						{
							foreach (var contract in type.ContractCollection)
							{
								if(!string.IsNullOrEmpty(contract.Phone))
									accountList.Add(contract.Phone);
							}
						}
					}
					else
					{
						accountList.Add(account.Id);
					}
				}

				foreach (var s in accountList)
				{
					WidgetPicker.Items.Add(s);
				}
			}
		}

		private async void WidgetOkButton_OnClicked(object sender, EventArgs e)
		{
			try
			{
				// SelectedIndex is -1 when nothing is picked. Indexing with it throws, and the
				// catch then shows the generic error alert.
				var widgetAccount = WidgetPicker.Items[WidgetPicker.SelectedIndex];
				if (_client != null && _client.Status)
				{
					foreach (var clientAccount in _client.AccountsList)
					{
						string balance;
						if (clientAccount.Type == Messages.Mobile)
						{
							foreach (var type in clientAccount.ContractTypesList)
							{
								foreach (var contract in type.ContractCollection)
								{
									if (contract.Phone == widgetAccount)
									{
										var balanceInfo = await ApiClient.GetBalanceInfo(widgetAccount, null, null);
										balance = clientAccount.Balance + " ₽";
										var widgetMinute = balanceInfo.WidgetMinutes == null
											? "по тарифу"
											: balanceInfo.WidgetMinutes + " МИН";
										var widgetQouta = balanceInfo.WidgetTraffic + "МБ";
										// When WidgetTraffic is null, Quote is used instead: 0
										// shows the per-tariff text, and 500 shows "500МБ".
										if (balanceInfo.WidgetTraffic == null)
											widgetQouta = balanceInfo.Quote == 0
												? "по тарифу"
												: balanceInfo.Quote + "МБ";
										var widgetSms = balanceInfo.WidgetSms == null
											? "по тарифу"
											: balanceInfo.WidgetSms + " СМС";

										// The phone is sent with a +7 prefix and the flag true.
										// The saved iosWidgetAccount value keeps the bare number.
										DependencyService.Get<IWidget>()
											.ShareWidgetInfo("+7" + widgetAccount, balance, widgetMinute, widgetSms,
												widgetQouta, true, Settings.Login, Settings.Password);
										CrossSettings.Current.AddOrUpdateValue("iosWidgetAccount", widgetAccount);
										await Application.Current.MainPage.DisplayAlert("Сохранение настроек", "Настройки сохранены",
											Messages.Ok);
										return;
									}
								}
							}

						}
						// Any account whose Id equals the pick is sent with its balance only,
						// empty usage fields and the flag false.
						if (clientAccount.Id == widgetAccount)
						{
							widgetAccount = clientAccount.Id;
							balance = clientAccount.Balance + " ₽";
							DependencyService.Get<IWidget>()
								.ShareWidgetInfo(widgetAccount, balance, "", "", "", false, Settings.Login, Settings.Password);
							CrossSettings.Current.AddOrUpdateValue("iosWidgetAccount", widgetAccount);
							await Application.Current.MainPage.DisplayAlert("", "Настройки сохранены", Messages.Ok);
							return;
						}
					}
				}

				// Reached when the client did not load or when no phone or Id matches the pick.
				await Application.Current.MainPage.DisplayAlert("", "Не найден ни один лицевой счет для отображения",
					Messages.Ok);
			}
			catch (Exception)
			{
				await Application.Current.MainPage.DisplayAlert("", "Произошла ошибка, попробуйте снова",
					Messages.Ok);
			}
		}
	}
}
