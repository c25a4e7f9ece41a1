/*
 * Code-behind for a page that only builds its layout from XAML.
 */
using Xamarin.Forms;
namespace Letai.Pages
{
    public partial class AutoPaymentConditionsPage : ContentPage
    {
        public AutoPaymentConditionsPage()
        {
            InitializeComponent();
        }
    }
}
