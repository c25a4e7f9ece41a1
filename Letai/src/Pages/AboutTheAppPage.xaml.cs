/*
 * Code-behind of the about page; it does nothing but build its layout from the XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutTheAppPage : ContentPage
    {
        public AboutTheAppPage()
        {
            InitializeComponent();
        }
    }
}
