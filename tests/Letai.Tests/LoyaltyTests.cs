/*
 * Checks the bonus program, certificates, camera video and office map screens against the first
 * subscriber's state. Loyalty and Orders read that subscriber's loyalty record and order list
 * again on each access, so the values are always current. Products signs in and opens the
 * spend-points list for the purchase tests. Two tests capture console output or the current page
 * to see effects that the screen text does not show.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace Letai.Tests
{
	public class LoyaltyTests : AppTest
	{
		/// <summary>
		/// Read again on each use; tests also write to it to set up a balance.
		/// </summary>
		static JsonNode Loyalty => State["subscribers"][0]["loyalty"];
		static JsonArray Orders => State["subscribers"][0]["loyOrders"].AsArray();

		/// <summary>
		/// Signs in and walks to the list of products to spend points on, returning that screen.
		/// </summary>
		static string Products()
		{
			SignIn();
			return Do("menu", "tap Бонусная программа", "tap Потратить баллы");
		}

		[Fact]
		public void RegistersInTheLoyaltyProgram()
		{
			SignIn("petrov@example.com", "petrov123");
			Do("menu", "tap Бонусная программа", "type EmailEntry petrov@example.com", "type PhoneEntry +7 (912) 345-67-89");
			Assert.Contains("Регистрация прошла успешно", Do("tap Зарегистрироваться"));
			Assert.Contains("На счету 0 баллов", Do("answer Хорошо"));
			// The newly registered second subscriber must get a nonzero loyalty id.
			Assert.NotEqual(0, (int)State["subscribers"][1]["loyalty"]["loy_id"]);
		}

		[Fact]
		public void ShowsProductsToSpendPointsOnByCategory()
		{
			SignIn();
			Assert.Contains("На счету 1200 баллов", Do("menu", "tap Бонусная программа"));
			var screen = Do("tap Потратить баллы");
			Assert.Contains("tabs: [Мобильная связь] | Интернет | Телевидение | Телефония", screen);
			Assert.Contains("row: Скидка 10% на связь · Стоимость: 300 баллов · Получить", screen);
			// Only the selected first tab's products are listed, so a product from another
			// category must be absent.
			Assert.DoesNotContain("Турбо на месяц", screen);
		}

		[Fact]
		public void BuysAProductForAContract()
		{
			Products();
			Do("tap Получить", "answer Получить", "pick ContractPicker 9001112233");
			Assert.Contains("Заказ успешно сформирован", Do("tap Заказать"));
			Assert.Equal("Скидка 10% на связь", (string)Orders.Last()["product_name"]);
			Assert.Equal("200102", (string)Orders.Last()["_abonId"]);
			// Worked number: 1200 points minus the 300-point cost leaves 900.
			Assert.Equal(900, (int)Loyalty["points"]);
		}

		[Fact]
		public void BuyWithTooFewPointsIsRefused()
		{
			Products();
			// Writes straight into the state after the list loads, so the order is attempted with
			// 100 points against a 300 cost.
			Loyalty["points"] = 100;
			Assert.Contains("Не удалось сформировать заказ", Do("tap Получить", "answer Получить", "tap Заказать"));
			// Only the one order that already exists remains; the refused order was not recorded.
			Assert.Single(Orders);
			Assert.Equal(100, (int)Loyalty["points"]);
		}

		[Fact]
		public void OrdersAGiftAtAnOffice()
		{
			Products();
			Assert.Contains("[Офис на Пушкина]", Do("tap Получить #2", "answer Получить"));
			Assert.Contains("Заказ успешно сформирован", Do("answer Офис на Пушкина"));
			Assert.Equal("12", (string)Orders.Last()["_office"]);
			// Worked number: 1200 minus 1050 means the gift cost 150 points.
			Assert.Equal(1050, (int)Loyalty["points"]);
		}

		[Fact]
		public void ListsTheOrders()
		{
			SignIn();
			var screen = Do("menu", "tap Бонусная программа", "tap Мои заказы");
			Assert.Contains("row: Фирменная кружка · 1 · 05-01-2024 · Выполнена", screen);
		}

		[Fact]
		public void ActivatesACertificate()
		{
			SignIn();
			Do("menu", "tap Сертификаты", "type CertificateEntry CERT-500");
			Assert.Contains("Сертификат успешно принят!", Do("tap Активировать"));
			// Worked number: 1200 points plus 500 from the certificate gives 1700.
			Assert.Equal(1700, (int)Loyalty["points"]);
			Assert.Contains("На счету 1700 баллов", Do("answer Ок", "menu", "tap Бонусная программа"));
		}

		[Fact]
		public void WrongCertificateShowsThePortalsError()
		{
			SignIn();
			var screen = Do("menu", "tap Сертификаты", "type CertificateEntry CERT-1", "tap Активировать");
			Assert.Contains("alert \"Ошибка\": Сертификат не найден или уже активирован", screen);
			Assert.Equal(1200, (int)Loyalty["points"]);
		}

		[Fact]
		public void PlaysACamerasVideo()
		{
			SignIn();
			Assert.Contains("row: Двор, парковка", Do("menu", "tap Безопасный двор"));
			// Console output is redirected because the player reports the stream it plays only
			// there; finally restores the console even if the step throws.
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut(output);
			try {
				Do("tap Двор, парковка");
			} finally {
				Console.SetOut(console);
			}
			// The port in the pattern is left open, so any local port matches.
			Assert.Matches(@"\[player\] playing http://127\.0\.0\.1:\d+/portal/mobile/video/cam2\.m3u8", output.ToString());
		}

		[Fact]
		public void ShowsOfficesOnAMap()
		{
			SignIn();
			Assert.Contains("map: 2 pins", Do("menu", "tap Офисы продаж"));
			// Reads the current page's content as a Map to check where a pin sits, which the
			// screen text alone does not show.
			var map = Assert.IsType<Map>(((ContentPage)Xamarin.Forms.Platform.Android.Screen.Page).Content);
			Assert.Equal(new Position(55.7887, 49.1221), map.Pins[1].Position);
			Assert.Contains("г.Казань, ул. Пушкина, 5\n\nПн-Вс: 10:00-20:00", Do("tap г.Казань, ул. Пушкина, 5"));
		}
	}
}
