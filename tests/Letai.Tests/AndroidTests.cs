/*
 * Checks the Android side: home-screen widgets bound to an account, the speed test run after a
 * mobile-network sign-in, push-token registration and tapped pushes. Widgets outlive a test, so
 * helpers pick the newest one by id, and tests that must not leave widgets behind remove them.
 * Speed-test results arrive in the background and are polled for in State.
 */
using System;
using System.Linq;
using Firebase.Iid;
using Plugin.Settings;
using Xunit;

namespace Letai.Tests
{
	public class AndroidTests : AppTest
	{
		/// <summary>Adds a widget showing the account and returns the home screen's line of it (widgets of
		/// earlier tests stay placed; the newest has the highest id).</summary>
		static string AddWidget(string kind, string account)
		{
			// "widget add" opens the account picker, and okButton places the widget on the home
			// screen.
			var screen = Do("widget add " + kind, "pick spinnerAccounts " + account, "tap okButton");
			return Newest(screen);
		}

		/// <summary>
		/// Ids are compared as numbers, so "widget 12" comes after "widget 9", where a string sort
		/// would put it first.
		/// </summary>
		static string Newest(string screen) =>
			screen.Split('\n').Where(l => l.StartsWith("widget ")).OrderBy(l => int.Parse(l.Split(' ')[1])).Last();

		[Theory]
		[InlineData("small", "WidgetSmall: TextViewBalance=1250,00 ₽")]
		[InlineData("big", "WidgetBig: tvMobileBalance=1250,00 ₽ | tvMobileBalanceNumber=100002")]
		[InlineData("small-transparent", "WidgetSmallTransparent: TextViewBalance=1250,00 ₽")]
		[InlineData("big-transparent", "WidgetBigTransparent: TextViewBalance=1250,00 ₽ | TextViewPhoneNumber=100002")]
		public void WidgetShowsTheChosenAccountsBalance(string kind, string shown)
		{
			SignIn();
			// The picker lists phones without the +7 and then the account numbers. The bracketed
			// entry is the current choice.
			Assert.Contains("spinnerAccounts: [9001234567] | 9001112233 | 100002 | 100003", Do("widget add " + kind));
			Assert.Contains(shown, Newest(Do("pick spinnerAccounts 100002", "tap okButton")));
		}

		[Theory]
		[InlineData("small")]
		[InlineData("big")]
		[InlineData("small-transparent")]
		[InlineData("big-transparent")]
		public void WidgetWhoseAccountIsGoneShowsNoOtherWidgetsBalance(string kind)
		{
			SignIn();
			var first = AddWidget(kind, "100002").Split(' ')[1];
			var second = AddWidget(kind, "100003").Split(' ')[1];
			// This drops an account from the subscriber, so the newest widget's account is gone.
			// It must then ask to sign in rather than show another account's 1250,00.
			State["subscribers"][0]["accounts"].AsArray().RemoveAt(2);
			var shown = Newest(Do("widget refresh"));
			// Removing the widgets before the asserts lets them go even when an assert fails.
			Do("widget remove " + first, "widget remove " + second); // later tests place widgets of their own
			Assert.DoesNotContain("1250,00", shown);
			Assert.Contains("Авторизуйтесь", shown);
		}

		[Fact]
		public void WidgetRefreshShowsTheNewBalance()
		{
			SignIn();
			AddWidget("small", "100002");
			State["accounts"][1]["balance"] = "999,00";
			Assert.Contains("TextViewBalance=999,00 ₽", Newest(Do("widget refresh")));
		}

		[Fact]
		public void RemovedWidgetForgetsItsAccount()
		{
			SignIn();
			var id = AddWidget("big", "9001112233").Split(' ')[1];
			// A placed widget stores its account under its id in the settings, and removing the
			// widget deletes that key.
			Assert.Equal("9001112233", CrossSettings.Current.GetValueOrDefault(id, null));
			Assert.DoesNotContain("widget " + id + " ", Do("widget remove " + id));
			Assert.Null(CrossSettings.Current.GetValueOrDefault(id, null));
		}

		[Fact]
		public void SpeedTestPostsItsResultAfterAMobileSignIn()
		{
			Environment.SetEnvironmentVariable("LETAI_NETWORK_TYPE", "MOBILE");
			SignIn();
			// Polls for up to 50 × 0.2 s = 10 s.
			for (var i = 0; i < 50 && State["speedResults"].AsArray().Count == 0; i++)
				Do("wait 0.2");
			var result = Assert.Single(State["speedResults"].AsArray());
			Assert.Equal("user@example.com", (string)result["login"]);
			foreach (var figure in new[] { "ping", "downloadHttp", "downloadFttp", "uploadFtp" })
				Assert.NotEqual(-1, (double)result[figure]);
		}

		[Fact]
		public void SpeedTestWithItsFtpServerDownPostsNoFtpRate()
		{
			// The portal restarts with no FTP server on the app's FTP port, so both FTP figures
			// must come back as -1.
			StopFtp();
			Environment.SetEnvironmentVariable("LETAI_NETWORK_TYPE", "MOBILE");
			SignIn();
			for (var i = 0; i < 50 && State["speedResults"].AsArray().Count == 0; i++)
				Do("wait 0.2");
			var result = Assert.Single(State["speedResults"].AsArray());
			Assert.NotEqual(-1, (double)result["downloadHttp"]);
			Assert.Equal(-1, (double)result["downloadFttp"]);
			Assert.Equal(-1, (double)result["uploadFtp"]);
		}

		[Fact]
		public void SignInRegistersThePushToken()
		{
			SignIn();
			Assert.Contains(State["pushTokens"].AsArray(), t => (string)t["token"] == FirebaseInstanceId.Instance.Token);
		}

		[Fact]
		public void TappedPaymentPushOpensAFilledPayment()
		{
			SignIn();
			// A push with page=pay and its fields, once tapped, opens the payment form filled from
			// those fields.
			var screen = Do("push page=pay email=pay@example.com amount=250 account=100002", "push tap");
			Assert.Contains("entry EmailEntry: pay@example.com", screen);
			Assert.Contains("entry PayEntry: 250", screen);
		}
	}
}
