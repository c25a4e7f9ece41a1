using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Letai.PelvitixModels;

namespace Letai.Views
{
	public partial class ContractView : ContentView
	{
	    public string TypeName { get; set; }
        public ContractView ()
		{
			InitializeComponent ();
		}

	    private void ContractView_OnBindingContextChanged_OnBindingContextChanged(object sender, 
	                                                                              EventArgs e)
	    {
	        var bindingContext = BindingContext as ContractCommon;
	        if (bindingContext == null)
	            return;
            // CurrentTariff is a XAML-named element. The null check covers the handler running
            // before it is assigned. The current tariff is hidden for complex tariff plans.
            if (CurrentTariff != null)
            {
                CurrentTariff.IsVisible = !bindingContext.IsComplexTp;
            }
	    }
    }
}
