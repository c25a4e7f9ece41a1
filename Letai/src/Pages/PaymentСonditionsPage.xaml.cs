/*
 * Code-behind for a page that only builds its layout from XAML.
 */
using Xamarin.Forms;
namespace Letai.Pages
{
    public partial class PaymentСonditionsPage : ContentPage
    {
        public PaymentСonditionsPage()
        {
            InitializeComponent();
        }
    }
}
