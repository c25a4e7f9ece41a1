/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Letai.Api;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UssdPage : ContentPage
	{
		public UssdPage()
		{
			// Builds the XAML-defined controls, so named elements exist only after this call.
			InitializeComponent();
		}
	}
}
