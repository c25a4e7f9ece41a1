/*
 * Drives the app through its contract screens and checks both the text each step returns and the
 * portal state it changes. Each test signs in, optionally switches to account 100002 through the
 * switcher, runs a chain of steps with Do, and asserts on the returned screen text. It also
 * asserts on records in State, such as a service's orderId, a contract's status or an account's
 * balance. ContractTest supplies the lookups that walk State down from accounts to contracts and
 * services, plus a helper that picks one line out of a screen dump.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Letai.Tests
{
	/// <summary>Helpers of the contract tests: the account picked in the switcher, a contract in the portal's state.</summary>
	public abstract class ContractTest : AppTest
	{
		/// <summary>
		/// Expands the account switcher and answers its prompt with the matching account line,
		/// returning whatever screen that leaves.
		/// </summary>
		protected static string Account(string id) => Do("tap Expand", "answer Лицевой: " + id);

		/// <summary>
		/// Flattens every account's abonements into their items and takes the first whose
		/// abonementNumber matches; First throws if no contract has that number, so a wrong id
		/// fails the test outright.
		/// </summary>
		protected static JsonNode Contract(string id) => State["accounts"].AsArray()
			.SelectMany(a => a["abonements"].AsArray()).SelectMany(t => t["items"].AsArray()).First(c => (string)c["abonementNumber"] == id);

		/// <summary>
		/// Looks inside the contract's _services array, and throws like Contract when no service
		/// has the id.
		/// </summary>
		protected static JsonNode Service(string contract, string id) => Contract(contract)["_services"].AsArray().First(s => (string)s["serviceId"] == id);

		/// <summary>
		/// Returns the first line of the screen dump that mentions the name, so a test can check
		/// one control's state, for example whether it carries "(disabled)", apart from the rest of
		/// the screen.
		/// </summary>
		protected static string Line(string screen, string name) => screen.Split('\n').First(l => l.Contains(name));
	}

	public class ContractTests : ContractTest
	{
		[Fact]
		public void ServicesByCategoryAddWithTermsShowCodeAndClose()
		{
			SignIn();
			Account("100002");
			Do("tap Управление услугами #3", "tap Антивирусы");
			Assert.Contains("Защита одного компьютера", Do("tap Подробнее"));
			Do("answer Хорошо", "toggle Антивирус Защитник");
			Assert.Contains("Я принимаю условия", Do("answer Да"));
			var screen = Do("answer Да", "answer Хорошо", "tap Антивирусы");
			Assert.Contains("Антивирус Защитник · [on]", screen);
			// The expected activation code is built from the orderId the portal stored for service
			// 201, so the test follows whatever id the portal gave out.
			Assert.Contains("Код активации: AV-" + Service("200204", "201")["orderId"], screen);
			Assert.Contains("Услуга успешно отключена", Do("toggle Антивирус Защитник", "answer Да"));
			// Closing the service clears its orderId in the state, not just the toggle on screen.
			Assert.Null(Service("200204", "201")["orderId"]);
			Do("answer Хорошо", "wait 15"); // the app refreshes the list again 15 s after an activation code
		}

		[Fact]
		public void MegogoSubscribeChangePasswordAndUnsubscribe()
		{
			SignIn();
			Account("100002");
			Do("tap Управление услугами #2", "tap Подключить услугу", "type EmailEntry tv@example.com", "toggle AgreementSwitch");
			Assert.Contains("Регистрация прошла успешно", Do("tap AddButton"));
			Assert.Contains("Логин tv@example.com", Do("answer Хорошо"));
			Do("tap Сменить пароль", "type PasswordChangeEntry newpass1");
			Assert.Contains("Пароль был изменён", Do("tap Сменить пароль #2"));
			// The changed password is checked in the service record, which shows the new value
			// reached the portal.
			Assert.Equal("newpass1", (string)Service("200202", "401")["_password"]);
			Assert.Contains("Услуга отключена", Do("answer Хорошо", "tap Отключить", "answer Да"));
			Assert.Contains("Подключить услугу", Do("answer Хорошо"));
			Assert.Null(Service("200202", "401")["loginmeg"]);
		}

		[Fact]
		public void PlainContractTariffChangeClosesItsServices()
		{
			SignIn();
			Account("100002");
			Do("tap Сменить тарифный план #2");
			// The confirmation must list the Turbo button service that the new tariff closes,
			// before the request is sent.
			Assert.Contains("При переходе будут закрыты следующие услуги:\nТурбо-кнопка", Do("tap Перейти"));
			Assert.Contains("Заявка на смену тарифного плана успешно создана", Do("answer Перейти"));
			Assert.Equal("Интернет 100", (string)Contract("200204")["_request"]["newTariffName"]);
			// Service 301 of the contract loses its orderId once the tariff change is requested.
			Assert.Null(Service("200204", "301")["orderId"]);
		}

		[Fact]
		public void TariffChangeAfterTheServicesPageStillClosesItsServices()
		{
			SignIn();
			Account("100002");
			// Opening the services page and going back first must not stop the tariff change from
			// closing service 301.
			Do("tap Управление услугами #3", "back", "tap Сменить тарифный план #2");
			Assert.Contains("При переходе будут закрыты следующие услуги:\nТурбо-кнопка", Do("tap Перейти"));
			Do("answer Перейти", "answer Хорошо");
			Assert.Null(Service("200204", "301")["orderId"]);
		}

		[Fact]
		public void BundleTariffChangeShowsTheRequestAndCancelsIt()
		{
			SignIn();
			Account("100002");
			Do("tap ChangeTariffButton", "tap Перейти", "answer Перейти", "answer Хорошо");
			// The bundle tariff request lands on the account record at index 1 of accounts, not on
			// a contract.
			Assert.Equal("Домашний комплект+", (string)State["accounts"][1]["_request"]["newTariffName"]);
			var screen = Do("back");
			Assert.Contains("Заявка на смену тарифного плана", screen);
			Assert.Contains("Домашний комплект+", screen);
			Assert.Contains("Заявка успешно отменена", Do("tap Отменить заявку", "answer Отменить"));
			Assert.Null(State["accounts"][1]["_request"]);
			Assert.DoesNotContain("Отменить заявку", Do("answer Хорошо"));
		}

		[Fact]
		public void BlockSimThenUnblockIt()
		{
			SignIn();
			// After the confirmation is cancelled, the block button must still be enabled.
			Assert.DoesNotContain("(disabled)", Line(Do("tap BlockSimButton", "tap BlockButton", "answer Отмена"), "BlockButton"));
			Do("tap BlockButton", "answer Да");
			Assert.Contains("Заявка на блокировку сим-карты принята", Do("answer Хорошо"));
			// Blocking stores a _simOrder on contract 200101 and sets its status to suspended.
			Assert.NotNull(Contract("200101")["_simOrder"]);
			Assert.Equal("Приостановлен", (string)Contract("200101")["status"]);
			// A refresh is needed before reopening the SIM page so that it shows the suspended
			// state.
			Assert.Contains("Действие сим-карты приостановлено", Do("back", "tap Обновить", "tap BlockSimButton"));
			// Same check as before blocking: cancelling the unblock prompt must not leave the
			// button disabled.
			Assert.DoesNotContain("(disabled)", Line(Do("tap BlockButton", "answer Отмена"), "BlockButton"));
			Assert.Contains("Заявка на разблокировку сим-карты принята", Do("tap BlockButton", "answer Да"));
			// Unblocking removes the _simOrder and makes the contract active again.
			Assert.Null(Contract("200101")["_simOrder"]);
			Assert.Equal("Активен", (string)Contract("200101")["status"]);
		}

		[Fact]
		public void DetalizationByEmailWithTheSmsCodeListsTheHistory()
		{
			SignIn();
			Assert.Contains("February 2024 · 01.03.2024", Do("tap DetailButton"));
			Do("type EmailEntry me@example.com", "tap Получить смс-код", "answer Хорошо", "type CodeEntry 1234");
			Assert.Contains("Заявка на получение детализации успешно создана", Do("tap GetDetalizationButton"));
			// The newest detalization request is the last entry of _detal, and its date must then
			// appear in the history list.
			var request = Contract("200101")["_detal"].AsArray().Last();
			Assert.Equal("me@example.com", (string)request["_email"]);
			Assert.Contains("· " + request["date"], Do("answer Хорошо"));
		}

		[Fact]
		public void AutoPaymentsListedAndCreatedToTheConfirmationPage()
		{
			SignIn();
			var screen = Do("tap AutoPaymentButton");
			Assert.Contains("row: Мобильный", screen);
			Assert.Contains("row: Интернет дома", screen);
			Do("tap AddButton", "type PaymentNameEntry Дом & дача", "type AccountNumberEntry 100003", "type EmailEntry me@example.com",
				"pick ScheduleDatePicker 20", "type ScheduleSumEntry 700", "toggle AgreementSwitch");
			screen = Do("tap AddAutoPaymentButton");
			Assert.Contains("Подтверждение автоплатежа", screen);
			// The confirmation shows the entered name with the ampersand escaped as &amp;.
			Assert.Contains("accountId: 100003 name: Дом &amp; дача senderId: 100001", screen);
			Assert.Contains("day_pay: 20 summa_order: 700", screen);
		}

		[Fact]
		public void AutoPaymentEditedThenDeleted()
		{
			SignIn();
			Do("tap AutoPaymentButton", "tap Изменить", "type PaymentNameEntry Телефон", "type ScheduleSumEntry 400");
			Assert.Contains("Автоплатёж отредактирован", Do("tap EditButton"));
			// Holds the first template node so that after deletion the test can check that this
			// same node is gone from the array.
			var template = State["autopayments"][0];
			Assert.Equal("Телефон", (string)template["name"]);
			Assert.Equal(400, (int)template["summa"]);
			Assert.Contains("Автоплатёж удалён", Do("answer Хорошо", "tap AutoPaymentButton", "tap Изменить", "tap DeleteButton"));
			Assert.DoesNotContain(template, State["autopayments"].AsArray());
		}

		[Fact]
		public void BlockedAutoPaymentUnlockedThenPaidFromTheTemplate()
		{
			SignIn();
			Do("tap AutoPaymentButton", "tap Изменить #2");
			Assert.Contains("Автоплатёж разблокирован", Do("tap UnlockButton"));
			// Unlocking sets status_template of the second template to "1".
			Assert.Equal("1", (string)State["autopayments"][1]["status_template"]);
			// Paying from the template prefills its sum of 500; the test then overrides it with
			// 250.
			Assert.Contains("SumEntry: 500", Do("answer Хорошо", "tap AutoPaymentButton", "tap Оплатить сейчас #2"));
			Assert.Contains("Платёж по автоплатежу создан", Do("type SumEntry 250", "tap PayButton"));
			Assert.Equal("1500,00", (string)State["accounts"][1]["balance"]);
		}

		[Fact]
		public void WiredInternetCredentialsRecoveredByThePhoneCode()
		{
			SignIn();
			Account("100002");
			// The recover button stays disabled until a phone code is entered.
			Assert.Contains("(disabled)", Do("tap SpdRecoveryButton #2").Split('\n').First(l => l.Contains("RecoverButton")));
			Assert.Contains("направлено СМС", Do("tap GetPhoneCodeButton"));
			Assert.Contains("Данные будут высланы на номер: 9005556677", Do("answer Хорошо", "type PhoneCodeEntry 1234", "tap RecoverButton"));
			// The SMS must carry the login and a password equal to the state's nextId value.
			Assert.Contains(State["sms"].AsArray(), m => (string)m["text"] == "Логин: i200204, пароль: " + State["nextId"]);
		}

		[Fact]
		public void TogetherAccountAdded()
		{
			SignIn();
			Do("tap Вместе выгодно", "type AccountIdEntry 100002");
			// Once the account is linked, the screen offers the money transfer button.
			Assert.Contains("TransferMoneyButton", Do("tap TogetherAccountAddButton"));
			Assert.Equal("100002", (string)Contract("200101")["togetherAccount"]);
		}

		[Fact]
		public void MoneyTransferLowersTheBalance()
		{
			SignIn();
			Do("tap TransferMoneyButton", "type PhoneEntry 9009998877", "type SummEntry 100");
			Assert.Contains("Сумма успешно переведена", Do("tap TransferButton"));
			// Worked number: the 350,50 balance shown at sign-in minus the 100 transferred gives
			// 250,50.
			Assert.Equal("250,50", (string)State["accounts"][0]["balance"]);
		}

		[Fact]
		public void AdvertisingSubscriptionFlipped()
		{
			SignIn();
			// The first tap on the connect label and then a second one leave the button showing
			// the disconnect label, and advertising becomes 1.
			Assert.Contains("button: Отключить", Do("tap Подключить", "tap Подключить"));
			Assert.Equal(1, (int)Contract("200101")["advertising"]);
			Do("tap Отключить");
			Assert.Equal(0, (int)Contract("200101")["advertising"]);
		}
	}
}
