/*
 * A view whose layout comes wholly from its XAML, with no behaviour in code.
 */
using Xamarin.Forms;

namespace Letai.Views
{
	public partial class LoadingView : ContentView
	{
		public LoadingView()
		{
			InitializeComponent();
		}
	}
}
