/*
 * Holds a labelled integer for display. Setting Value also sets IsVisible, so zero hides the
 * entry. Title stores its input with a colon appended, so "Price" reads back as "Price:".
 */
using System.ComponentModel;

namespace Letai.PelvitixModels
{
    public class QuoteInfo : INotifyPropertyChanged
    {
        private string _title;
        private int _value;
        private bool _isVisible;
        
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value + ":";
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        public int Value
        {
            get { return _value; }
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
                // Runs after the Value event, so listeners see the new value before the visibility
                // change. Any nonzero value, negative included, shows the entry.
                IsVisible = Value != 0;
            }
        }
        
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
