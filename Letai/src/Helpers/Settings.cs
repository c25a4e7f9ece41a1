/*
 * Persists sign-in data and feature flags through the Plugin.Settings store. Each static property
 * reads or writes one value under a fixed string key, so values outlast the app process and every
 * caller sees the latest write.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Letai.Helpers
{
	public static class Settings
	{
		/// <summary>
		/// Fetched on every access rather than cached.
		/// </summary>
		private static ISettings AppSettings
		{
			get
			{
				return CrossSettings.Current;
			}
		}

		#region Setting Constants

		public static string Login
		{
			get
			{
				// Returns an empty string when nothing is stored under this key, as Password does.
				return AppSettings.GetValueOrDefault<string> ("Login", string.Empty);
			}
			set
			{
				AppSettings.AddOrUpdateValue<string> ("Login", value);
			}
		}

		public static string Password
		{
			get
			{
				return AppSettings.GetValueOrDefault<string> ("Password", string.Empty);
			}
			set
			{
				AppSettings.AddOrUpdateValue<string> ("Password", value);
			}
		}

		public static bool SavePassword
		{
			get
			{
				// Defaults to true when no value is stored, as do SignInLte and SpeedTest.
				return AppSettings.GetValueOrDefault<bool> ("SavePassword", true);
			}
			set
			{
				AppSettings.AddOrUpdateValue<bool> ("SavePassword", value);
			}
		}

		public static bool SignInLte 
		{
			get 
			{
				return AppSettings.GetValueOrDefault<bool> ("SignInLte", true);
			} 
			set 
			{
				AppSettings.AddOrUpdateValue<bool> ("SignInLte", value);
			} 
		}

		public static bool SpeedTest 
		{
		    get 
		    {
		      return AppSettings.GetValueOrDefault<bool> ("SpeedTest", true);
		    } 
			set 
			{
			  AppSettings.AddOrUpdateValue<bool> ("SpeedTest", value);
			} 
		}

		#endregion
	}
}
