using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Android.App;
using PortalServer;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Letai.Tests
{
	/// <summary>
	/// Each test gets a fresh portal stand-in (on the same loopback ports, since the app reads its
	/// addresses once), empty preferences and no running activity; it then starts the app through
	/// MainActivity with Start() and drives it by the phone's steps, as a user would.
	/// </summary>
	public abstract class AppTest : IDisposable
	{
		static readonly int PortalPort = FreePort(), FtpPort = FreePort();
		static readonly string Preferences = Path.Combine(Path.GetTempPath(), "letai-tests-" + PortalPort, "preferences.json");
		static PortalHost _portal;

		static AppTest()
		{
			var portal = "http://127.0.0.1:" + PortalPort;
			Environment.SetEnvironmentVariable("LETAI_PORTAL", portal + "/portal/mobile");
			Environment.SetEnvironmentVariable("LETAI_IMSI_HOST", portal);
			Environment.SetEnvironmentVariable("LETAI_SPEED_RESULTS", portal + "/mobileApi/");
			Environment.SetEnvironmentVariable("LETAI_SPEED_PING_HOST", "127.0.0.1");
			Environment.SetEnvironmentVariable("LETAI_SPEED_HTTP", portal);
			Environment.SetEnvironmentVariable("LETAI_SPEED_FTP", "ftp://127.0.0.1:" + FtpPort);
			Environment.SetEnvironmentVariable("LETAI_PAYMENT_GATEWAY", portal);
			Environment.SetEnvironmentVariable("LETAI_AUTOPAYMENT_HOST", portal + "/portal/mobile");
			Environment.SetEnvironmentVariable("LETAI_PREFERENCES", Preferences);
		}

		protected AppTest()
		{
			_portal?.Stop();
			_portal = Portal.Start(PortalPort, FtpPort);
			Environment.SetEnvironmentVariable("LETAI_NETWORK_TYPE", null);
			if (File.Exists(Preferences))
				File.Delete(Preferences);
			MainThread.Errors.Clear();
		}

		/// <summary>What the portal stand-in holds now.</summary>
		protected static JsonObject State => _portal.State;

		/// <summary>Starts the portal stand-in again with its FTP stand-in off the app's FTP port, as when
		/// the speed test's FTP server is down.</summary>
		protected static void StopFtp()
		{
			_portal.Stop();
			_portal = Portal.Start(PortalPort, 0);
		}

		/// <summary>Starts the app as the launcher does; by default without the network sign-in.</summary>
		protected static string Start(bool networkSignIn = false)
		{
			if (!networkSignIn)
				State["simPhone"] = null;
			Phone.Start();
			return Phone.Screen();
		}

		/// <summary>Starts the app and signs in with the login form.</summary>
		protected static string SignIn(string login = "user@example.com", string password = "secret123")
		{
			Start();
			return Do("type LoginEntry " + login, "type PasswordEntry " + password, "tap SignInButton");
		}

		/// <summary>Performs the steps and returns the screen after the last.</summary>
		protected static string Do(params string[] steps)
		{
			foreach (var step in steps)
				Phone.Do(step);
			return Phone.Screen();
		}

		public void Dispose()
		{
			for (; Dialogs.Top != null; MainThread.Settle())
				Dialogs.Cancel();
			foreach (var activity in Activity.Started.Reverse())
				activity.Finish();
			MainThread.Settle();
			Assert.Empty(MainThread.Errors);
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
