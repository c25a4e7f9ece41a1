/*
 * Holds one menu entry's text, image name and a Type value, and notifies bindings whenever its
 * visibility flag is set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Letai.Models
{
    public class MenuItem: INotifyPropertyChanged
    {
        public string Text { get; set; }
        public string ImageSourse { get; set; }
        public Type Type { get; set; }
        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // The change event fires on every assignment, even when the new value equals the
                // old one.
                _isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsVisible"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
