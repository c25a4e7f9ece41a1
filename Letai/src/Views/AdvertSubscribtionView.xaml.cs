/*
 * Stack layout whose add button opens AdvertSubscribtionPage with the bound ContractCommon as its
 * binding context; if the binding context is not a ContractCommon, the button does nothing.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Letai.PelvitixModels;
using Letai.Pages;
using Plugin.Messaging;

namespace Letai.Views
{
	public partial class AdvertSubscribtionView : StackLayout
	{
	    
	    public AdvertSubscribtionView()
        {
            InitializeComponent();
	    }

        private async void AddButton_OnClicked(object sender, EventArgs e)
        {
            var bindingContext = BindingContext as ContractCommon;
            if (bindingContext == null)
                return;

            await Navigation.PushAsync(new AdvertSubscribtionPage() { BindingContext = bindingContext});
        }
    }
}
