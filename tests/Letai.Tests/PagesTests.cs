/*
 * Covers the screens reachable before sign-in and some app-level behaviour: password recovery,
 * registration, info pages, exit and opened links. Tests that need no session call Start rather
 * than SignIn. Effects outside the screen text are read from State, from console output the dialer
 * writes, from the list of started activities and from Screen.OpenedUris.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Letai.Droid;
using Xunit;
using Screen = Xamarin.Forms.Platform.Android.Screen;

namespace Letai.Tests
{
	public class PagesTests : AppTest
	{
		[Fact]
		public void ResetsPasswordByMailAndByUssd()
		{
			Start();
			var screen = Do("tap Получить пароль", "type EmailEntry user@example.com", "tap Получить пароль");
			Assert.Contains("Инструкция по восстановлению пароля отправлена на user@example.com", screen);
			Assert.Equal("user@example.com", (string)State["mail"][0]["to"]);
			// The dialer reports the USSD call on the console, so output is captured and the old
			// writer restored in finally.
			var console = Console.Out;
			var dialer = new StringWriter();
			Console.SetOut(dialer);
			try {
				Do("answer Хорошо", "tap Набрать *100*3#");
			} finally {
				Console.SetOut(console);
			}
			Assert.Contains("[dialer] calling *100*3#", dialer.ToString());
		}

		[Theory]
		[InlineData("Данные лицевого счета", "100004", "ромашка", "100004")]
		[InlineData("Данные карты", "k100004", "cardpass1", "100004")]
		[InlineData("Подтвердить номер", "9001112233", "1234", "100001")]
		public void RegistersByEachType(string type, string login, string secret, string account)
		{
			Start();
			Do("tap Регистрация", "pick TypePicker " + type, "type EmailEntry new@example.com",
				"type PasswordEntry password1", "type RepeatPasswordEntry password1", "type LoginEntry " + login);
			// Only the phone-number type, whose login starts with 9, needs an SMS code requested
			// before registering.
			if (login.StartsWith("9")) {
				Assert.Contains("СМС с кодом подтверждения", Do("tap Получить код"));
				Do("answer Хорошо");
			}
			Assert.Contains("Пожалуйста, указывайте настоящий E-mail", Do("type SecretEntry " + secret, "tap Зарегистрироваться"));
			Assert.Contains("SignInButton", Do("answer Хорошо"));
			var added = State["subscribers"].AsArray().Last();
			Assert.Equal("new@example.com", (string)added["login"]);
			Assert.Equal(account, (string)added["accounts"][0]);
		}

		[Fact]
		public void RegistrationRefusesShortOrMismatchedPasswordsAndAWrongCode()
		{
			Start();
			var screen = Do("tap Регистрация", "pick TypePicker Подтвердить номер", "type EmailEntry new@example.com",
				"type PasswordEntry short", "type RepeatPasswordEntry short", "tap Зарегистрироваться");
			Assert.Contains("alert \"\": Длина пароля должна быть не менее 8 символов", screen);
			screen = Do("answer Хорошо", "type PasswordEntry password1", "type RepeatPasswordEntry password2", "tap Зарегистрироваться");
			Assert.Contains("Пароли не совпадают", screen);
			screen = Do("answer Хорошо", "type RepeatPasswordEntry password1", "type LoginEntry 9001234567", "tap Получить код",
				"answer Хорошо", "type SecretEntry 9999", "tap Зарегистрироваться");
			Assert.Contains("Неверный код подтверждения", screen);
			Assert.Contains("== ← Регистрация ==", Do("answer Хорошо"));
			// None of the refused attempts added a subscriber, so the count stays at 2.
			Assert.Equal(2, State["subscribers"].AsArray().Count);
		}

		[Fact]
		public void UssdHelpAboutAndConditionsPagesOpen()
		{
			Start();
			Assert.Contains("== ← Условия использования ==", Do("tap Условия использования"));
			Assert.Contains("== ← USSD-команды ==", Do("back", "menu", "tap USSD-команды"));
			Assert.Contains("== ← Помощь ==", Do("menu", "tap Помощь"));
			Assert.Contains("== ← О приложении ==", Do("menu", "tap О приложении"));
		}

		[Fact]
		public void BackOnTheRootPageAsksAndExits()
		{
			SignIn();
			Assert.Contains("Вы действительно хотите выйти из приложения?", Do("back"));
			Do("answer Выйти");
			// Confirming the exit must leave no MainActivity among the started activities.
			Assert.DoesNotContain(Activity.Started, a => a is MainActivity);
		}

		[Fact]
		public void MenuOpensTheInsuranceLink()
		{
			SignIn();
			Do("menu", "tap Страхование");
			// The insurance menu item opens an external link, checked by the host of the last
			// opened URI.
			Assert.Equal("insurance.example", Screen.OpenedUris.Last().Host);
		}

		[Fact]
		public void OffersBannerShowsTheOfferAndOpensItsLink()
		{
			var screen = SignIn();
			Assert.Contains("label: Роутер за 1 рубль", screen);
			Assert.Contains("При подключении интернета 100 Мбит/с", Do("tap Роутер за 1 рубль"));
			Do("answer Перейти");
			Assert.Equal("https://operator.example/offers/router", Screen.OpenedUris.Last().ToString());
		}
	}
}
