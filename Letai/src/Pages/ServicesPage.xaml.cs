using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    /// <summary>
    /// One tab of ServiceTabbedPage, bound to a ServiceCategory; passes on what its cells raise.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesPage : ContentPage
    {
        public event EventHandler Update, UpdateService;

        public ServicesPage()
        {
            InitializeComponent();
        }

        private void ServiceCell_OnUpdate(object sender, EventArgs e)
        {
            Update?.Invoke(this, new EventArgs());
        }

        private void ServiceCell_OnUpdateService(object sender, EventArgs e)
        {
            UpdateService?.Invoke(this, new EventArgs());
        }
    }
}
