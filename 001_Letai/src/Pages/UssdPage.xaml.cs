using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UssdPage : ContentPage
	{
		public UssdPage()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
