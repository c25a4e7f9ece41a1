/*
 * Extends the Xamarin.Forms Label with two bindable string properties, Domen and Source, each
 * defaulting to an empty string, so they can be bound from XAML and raise change notifications
 * like built-in Label properties.
 */
using Xamarin.Forms;

namespace Letai.CustomRenderers
{
    public class CameraCustomLabel : Label
    {
        public static readonly BindableProperty DomenProperty = BindableProperty.Create("Domen", typeof(string), typeof(CameraCustomLabel), "");
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(string), typeof(CameraCustomLabel), "");

        /// <summary>
        /// Only forwards to GetValue/SetValue, because bindings write the property store directly
        /// and would skip any extra logic placed here.
        /// </summary>
        public string Domen
        {
            get { return (string)GetValue(DomenProperty); }
            set { SetValue(DomenProperty, value); }
        }
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
