using System;
using Xunit;

namespace Letai.Tests
{
	public class AccountTests : AppTest
	{
		/// <summary>Exits the app as the user does (back, "Выйти") and starts it again.</summary>
		static string Restart(bool networkSignIn = false)
		{
			// Back on the main screen brings up an exit prompt, and "Выйти" answers it. Start then
			// launches again without clearing the preferences.
			Do("back", "answer Выйти");
			return Start(networkSignIn);
		}

		[Fact]
		public void SignsInByMobileNetworkAndTellsOfItOnce()
		{
			// Network sign-in keeps State["simPhone"], so the app signs in without the form and
			// shows an alert about it.
			var screen = Start(networkSignIn: true);
			Assert.Contains("== 900-123-45-67 ==", screen);
			Assert.Contains("Вы авторизовались через сеть 4G", screen);
			Assert.Contains("LoginLabel: +79001234567", Do("answer Ок", "menu"));
			Do("back");
			// The second network start must open the account directly with no alert, so the notice
			// is shown only once.
			screen = Restart(networkSignIn: true);
			Assert.Contains("Мобильный 300", screen);
			Assert.DoesNotContain("alert", screen);
		}

		[Fact]
		public void SignsOutAndForgetsTheLogin()
		{
			SignIn();
			Assert.Contains("Выйти из учетной записи?", Do("menu", "tap Выйти из учетной записи"));
			Assert.Contains("SignInButton", Do("answer Выйти"));
			// After sign-out the form must also come back on a restart, so the saved login is
			// gone.
			Assert.Contains("SignInButton", Restart());
		}

		[Fact]
		public void SwitchesBetweenPhonesAndAccounts()
		{
			SignIn();
			var sheet = Do("tap Expand");
			Assert.Contains("[Телефон: +7 900-111-22-33] [Лицевой: 100002] [Лицевой: 100003]", sheet);
			var screen = Do("answer Телефон: +7 900-111-22-33");
			Assert.Contains("== 900-111-22-33 ==", screen);
			Assert.Contains("Мобильный 500", screen);
		}

		[Fact]
		public void AccountShowsTheBundleThePlainContractsAndTheDebtorNotice()
		{
			SignIn();
			var screen = Do("tap Expand", "answer Лицевой: 100002");
			Assert.Contains("1250,00 руб.", screen);
			Assert.Contains("label: Домашний комплект\nlabel: Цена: 900 руб.", screen);
			Assert.Contains("Антивирус: 3 месяца бесплатно", screen);
			foreach (var id in new[] { "200201", "200202", "200203", "200204" })
				Assert.Contains("ID: " + id, screen);
			Assert.Contains("Тариф Интернет 50", screen);
			Assert.Contains("Тариф Городской безлимит", screen);
			Assert.DoesNotContain("блокировано", screen);
			Assert.Contains("Действие услуг блокировано", Do("tap Expand", "answer Лицевой: 100003"));
		}

		[Fact]
		public void MobileScreenShowsMinutesSmsAndTraffic()
		{
			// Removing and re-adding quotatrafic moves it to the end of the JSON object, so the
			// screen must not depend on the field order.
			var balance = State["accounts"][0]["abonements"][0]["items"][0]["_balance"].AsObject();
			var quotaText = balance["quotatrafic"];
			balance.Remove("quotatrafic");
			balance["quotatrafic"] = quotaText;
			var screen = SignIn();
			Assert.Contains("Мобильная связь 120 мин из 300", screen);
			Assert.Contains("Смс 20 SMS из 100", screen);
			// 2560 MB used of 15360 MB, with the date taken from the balance data.
			Assert.Contains("Мобильный интернет 2560 МБ из 15360 до 31.03.2024", screen);
			Assert.Contains("Пакет интернета на месяц: 15360 Мб", screen);
		}

		[Fact]
		public void ClientWithoutAccountsGetsTheServiceNotice()
		{
			// A subscriber with an empty accounts array still signs in, but gets the notice
			// instead of an account.
			State["subscribers"][0]["accounts"] = new System.Text.Json.Nodes.JsonArray();
			Assert.Contains("Сервис временно недоступен", SignIn());
		}

		[Fact]
		public void RefreshShowsTheNewBalance()
		{
			SignIn();
			// The balance changes after sign-in, so only a fresh read on "Обновить" can show
			// 777,00.
			State["accounts"][0]["balance"] = "777,00";
			Assert.Contains("777,00 руб.", Do("tap Обновить"));
		}

		[Fact]
		public void UnreadPaymentNewsIsMarkedReadAndOpensAFilledPayment()
		{
			SignIn();
			var list = Do("tap Уведомления");
			Assert.Contains("row: Пополните счёт", list);
			Assert.Contains("row: Новый тариф", list);
			var screen = Do("tap Пополните счёт");
			// Opening the second news item sets its status_message to 1 in the portal.
			Assert.Equal(1, (int)State["subscribers"][0]["news"][1]["status_message"]);
			Assert.Contains("== ← Оплатить ==", screen);
			Assert.Contains("entry EmailEntry: user@example.com\nentry PayEntry: 300", screen);
		}

		[Fact]
		public void PaymentOpensTheGatewayWithTheAccountAndSum()
		{
			SignIn();
			var screen = Do("tap Оплатить", "type PayEntry 150", "tap Оплатить сейчас");
			Assert.Contains("account: 100001 prv_id: 1 client_email: user@example.com sum: 150", screen);
		}

		[Fact]
		public void ClaimedPaymentRaisesTheBalance()
		{
			SignIn();
			var screen = Do("tap Обещанный платеж", "type ClaimedEntry 200", "tap Получить");
			Assert.Contains("Обещанный платеж успешно получен", screen);
			// 350,50 before the claim + 200 = 550,50.
			Assert.Equal("550,50", (string)State["accounts"][0]["balance"]);
			Assert.Contains("550,50 руб.", Do("answer Хорошо", "back"));
		}

		[Fact]
		public void ClaimedPaymentKeepsToItsLimits()
		{
			SignIn();
			var screen = Do("tap Обещанный платеж");
			Assert.Contains("Сумма больше 50 и не больше 500 руб.", screen);
			Assert.Contains("Получить (disabled)", screen);
			// The limit is more than 50 and at most 500, so both 50 and 501 keep the button off.
			Assert.Contains("Получить (disabled)", Do("type ClaimedEntry 50"));
			Assert.Contains("Получить (disabled)", Do("type ClaimedEntry 501"));
			// 500 is accepted, which gives 350,50 + 500 = 850,50. A second claim is then refused
			// and the balance stays at that figure.
			Do("type ClaimedEntry 500", "tap Получить", "answer Хорошо", "back");
			Assert.Contains("ErrorMessageLabel: Обещанный платеж уже предоставлен", Do("tap Обещанный платеж"));
			Assert.Equal("850,50", (string)State["accounts"][0]["balance"]);
		}

		[Fact]
		public void SettingsTurnOffSavingNetworkSignInAndSpeedTest()
		{
			Start();
			Do("tap Настройки", "toggle SavePasswordSwitch", "toggle SignInLteSwitch", "toggle SpeedTestSwitch", "back");
			// MOBILE would start a speed test after sign-in, but with the switch off no result may
			// reach speedResults, even after the "wait 2".
			Environment.SetEnvironmentVariable("LETAI_NETWORK_TYPE", "MOBILE");
			Do("type LoginEntry user@example.com", "type PasswordEntry secret123", "tap SignInButton", "wait 2");
			Assert.Empty(State["speedResults"].AsArray());
			// With saving and network sign-in both off, a network start still shows the form.
			Assert.Contains("SignInButton", Restart(networkSignIn: true));
		}

		[Fact]
		public void EmptyLoginOrPasswordKeepsSignInOff()
		{
			Assert.Contains("Войти (disabled)", Start());
			Assert.Contains("Войти (disabled)", Do("type LoginEntry user@example.com"));
			// The enabled button's line ends right after "Войти", with no "(disabled)".
			Assert.Contains("button SignInButton: Войти\n", Do("type PasswordEntry secret123"));
			Assert.Contains("Войти (disabled)", Do("type PasswordEntry "));
			Assert.Contains("Войти (disabled)", Do("type PasswordEntry secret123", "type LoginEntry "));
		}
	}
}
