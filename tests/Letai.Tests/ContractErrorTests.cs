/*
 * Checks that the app refuses bad input or reports the portal's errors on contract actions. Each
 * test then confirms through State, Contract or Service that the portal's data is unchanged.
 */
using System;
using System.Text.Json.Nodes;
using Xunit;

namespace Letai.Tests
{
	public class ContractErrorTests : ContractTest
	{
		[Fact]
		public void TransferAmountOutsideTenToThousandOrEmptyFieldsKeepTheButtonOff()
		{
			SignIn();
			// Amounts from 10 to 1000 are allowed: 9 and 1001 turn the button off and 1000 turns
			// it on. Emptying the phone turns it off again.
			Assert.EndsWith("(disabled)", Line(Do("tap TransferMoneyButton", "type PhoneEntry 9009998877"), "TransferButton"));
			Assert.EndsWith("(disabled)", Line(Do("type SummEntry 9"), "TransferButton"));
			Assert.EndsWith("(disabled)", Line(Do("type SummEntry 1001"), "TransferButton"));
			Assert.EndsWith("Перевести", Line(Do("type SummEntry 1000"), "TransferButton"));
			Assert.EndsWith("(disabled)", Line(Do("type PhoneEntry "), "TransferButton"));
			// No transfer was sent, so the balance is still 350,50.
			Assert.Equal("350,50", (string)State["accounts"][0]["balance"]);
		}

		[Fact]
		public void DetalizationRefusesABadEmailAMissingCodeAndAWrongCode()
		{
			SignIn();
			Assert.Contains("Некорректный e-mail", Do("tap DetailButton", "type EmailEntry me.example.com", "tap GetDetalizationButton"));
			Assert.Contains("Введите смс-код", Do("answer Хорошо", "type EmailEntry me@example.com", "tap GetDetalizationButton"));
			// A code is requested and 9999 is entered. The wrong code adds no detalization, so the
			// contract keeps its single entry.
			Assert.Contains("Неверный код из СМС", Do("answer Хорошо", "tap Получить смс-код", "answer Хорошо", "type CodeEntry 9999", "tap GetDetalizationButton"));
			Assert.Single(Contract("200101")["_detal"].AsArray());
		}

		[Fact]
		public void SimUnblockRefusedWithoutAnOrder()
		{
			// The contract starts out suspended, and the failed unblock must leave its status
			// unchanged.
			Contract("200101")["status"] = "Приостановлен";
			SignIn();
			Assert.Contains("Действие сим-карты приостановлено", Do("tap BlockSimButton"));
			Assert.Contains("Произошла ошибка при разблокировке сим-карты", Do("tap BlockButton", "answer Да"));
			Assert.Equal("Приостановлен", (string)Contract("200101")["status"]);
		}

		[Fact]
		public void ServiceCloseWithAnEndDateKeepsItOnAndItsSwitchDisabled()
		{
			SignIn();
			Do("tap Управление услугами", "toggle Безлимитные SMS");
			var screen = Do("answer Да");
			var end = (string)Service("200101", "601")["endDate"];
			Assert.Contains("Услуга будет закрыта " + end, screen);
			screen = Do("answer Хорошо");
			Assert.Contains("Безлимитные SMS · [on] · Стоимость: 50 руб./мес · Услуга подключена 01.02.2024 · Услуга будет закрыта " + end, screen);
			// While the close is pending the switch is disabled, so toggling it throws. The
			// service's orderId stays 7001.
			Assert.Throws<InvalidOperationException>(() => Do("toggle Безлимитные SMS"));
			Assert.Equal("7001", (string)Service("200101", "601")["orderId"]);
		}

		[Fact]
		public void TariffChangeRefusedShowsThePortalsError()
		{
			// A pending tariff-change request is placed first, so a new one is refused and request
			// "1" stays in place.
			Contract("200203")["_request"] = new JsonObject { ["id"] = "1", ["newTariffName"] = "Городской поминутный", ["date"] = "01.04.2024" };
			SignIn();
			Account("100002");
			Assert.Contains("Заявка на смену тарифного плана уже создана", Do("tap Сменить тарифный план #3", "tap Перейти", "answer Перейти"));
			Assert.Contains("Городской поминутный", Do("answer Хорошо"));
			Assert.Equal("1", (string)Contract("200203")["_request"]["id"]);
		}

		[Fact]
		public void AutoPaymentWithoutAWholeSumOrWithABlankNameIsNotSent()
		{
			SignIn();
			Do("tap AutoPaymentButton", "tap AddButton", "type PaymentNameEntry Дача", "type AccountNumberEntry 100003", "type EmailEntry me@example.com",
				"toggle AgreementSwitch");
			// An empty schedule sum is not a whole number, so no confirmation appears.
			var screen = Do("tap AddAutoPaymentButton");
			Assert.Contains("Введите целое число", screen);
			Assert.DoesNotContain("Подтверждение автоплатежа", screen);
			Assert.EndsWith("(disabled)", Line(Do("type ScheduleSumEntry 7.5"), "AddAutoPaymentButton"));
			Assert.DoesNotContain("(disabled)", Line(Do("type ScheduleSumEntry 700"), "AddAutoPaymentButton"));
			Assert.EndsWith("(disabled)", Line(Do("type PaymentNameEntry "), "AddAutoPaymentButton"));
			// A huge balance-top-up sum under the balance type must not reach the confirmation
			// either.
			Do("type PaymentNameEntry Дача", "pick PaymentTypePicker По балансу лицевого счета", "type BalanceLimitEntry 100", "type BalanceSumEntry 99999999999");
			Assert.DoesNotContain("Подтверждение автоплатежа", Do("tap AddAutoPaymentButton"));
		}

		[Fact]
		public void AutoPaymentEditWithASumThatIsNotWholeIsNotSent()
		{
			SignIn();
			Do("tap AutoPaymentButton", "tap Изменить", "type ScheduleSumEntry 4.5");
			// With 4.5 the button stays enabled, but tapping it sends nothing.
			Assert.DoesNotContain("(disabled)", Line(Do("tap EditButton"), "EditButton"));
			Do("pick PaymentTypePicker По балансу лицевого счета", "type BalanceSumEntry 1 000");
			Assert.DoesNotContain("(disabled)", Line(Do("tap EditButton"), "EditButton"));
			// Neither 4.5 nor "1 000" was sent, so the portal still holds 300.
			Assert.Equal(300, (int)State["autopayments"][0]["summa"]);
		}

		[Fact]
		public void ServicesRefreshThatFailsKeepsTheShownServices()
		{
			SignIn();
			Do("tap Управление услугами", "toggle Гудок", "answer Да");
			// After the new abonementNumber the services refresh fails, yet the list already shown
			// keeps "Гудок".
			Contract("200101")["abonementNumber"] = "200199";
			Assert.Contains("Гудок", Do("answer Хорошо"));
		}
	}
}
