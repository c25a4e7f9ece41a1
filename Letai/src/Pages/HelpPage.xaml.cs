/*
 * Code-behind of the help page; it only builds its layout from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        public HelpPage()
        {
            InitializeComponent();
        }
    }
}
