using System;
using Xamarin.Forms;
using Letai.Pages;
using Letai.PelvitixModels;
using Xamarin.Forms.Xaml;

namespace Letai
{
	public class App : Application
	{
		public static int ScreenWidth { get; set; }
		public static OffersList OffersList { get; set; }

		public static INavigation Navigation { get; set; }

		public App()
		{
			// Navigation is read from MainPage, so it is set only after MainPage is built; an
			// error building it is passed on to the caller.
			try {
				MainPage = new MainPage ();
				Navigation = MainPage.Navigation;
			} catch (Exception) {
				throw;
			}
		}

		/// <summary>
		/// Refreshes the balance only when the main page is a MasterDetailPage, which is then cast
		/// to MainPage.
		/// </summary>
		public static void UpdateBalance()
		{
			if (Application.Current.MainPage is MasterDetailPage) {
				((MainPage)Application.Current.MainPage).UpdateBalanceWithoutReload();
			}
		}
	}
}
