/*
 * Checks sign-in with the default credentials and with a wrong password, which shows the portal's
 * error alert and leaves the sign-in button.
 */
using Xunit;

namespace Letai.Tests
{
	public class SignInTests : AppTest
	{
		[Fact]
		public void SignsInWithLoginAndPassword()
		{
			var screen = SignIn();
			Assert.Contains("350,50", screen);
			Assert.Contains("Управление услугами", screen);
		}

		[Fact]
		public void WrongPasswordShowsThePortalsError()
		{
			// Only the password is overridden; the login stays at its default.
			var screen = SignIn(password: "wrong");
			Assert.Contains("Неверный логин или пароль", screen);
			Assert.Contains("SignInButton", Do("answer Хорошо"));
		}
	}
}
