/*
 * Displays a page whose whole content comes from its XAML.
 */
using Xamarin.Forms;
namespace Letai.Pages
{
    public partial class ConditionsPage : ContentPage
    {
        public ConditionsPage()
        {
            InitializeComponent();
        }
    }
}
