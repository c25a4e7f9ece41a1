/*
 * Turns one space-separated usage string into bindable parts for a progress display. Setting Info
 * sets IsVisible to whether Info is non-null. The IsVisible setter then splits Info and fills
 * Value, Unit, All, Date and Progress in that order, and Date in turn sets DateIsVisible. Each
 * step raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Letai.PelvitixModels
{
    public class DetailInfo : INotifyPropertyChanged
    {
        string _info;
        bool _isVisible;
        string _value;
        string _unit;
        string _all;
        string _date;
        bool _dateIsVisible;
        double _progress;
        string _imageSourse;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Info
        {
            set
            {
                _info = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Info"));
                IsVisible = Info != null;
            }
            get
            {
                return _info;
            }
        }
        public bool IsVisible
        {
            // When true, Info must hold at least four tokens separated by single spaces, and the
            // first and fourth must parse with double.Parse under the current culture; otherwise
            // indexing or parsing throws. Token 0 becomes Value, token 1 Unit, token 3 All, and
            // token 5 Date only when there are exactly six tokens. For example, '30 GB of 50 GB'
            // gives Value 30, Unit GB, All 50, an empty Date and Progress 30*100/50 = 60. When
            // false, every part is cleared and Progress is 0.
            set
            {
                _isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsVisible"));
                string[] values = IsVisible ? Info.Split(' ') : null;
                Value = values != null ? values[0] : "";
                Unit = values != null ? values[1] : "";
                All = values != null ? values[3] : "";
                Date = values != null && values.Length == 6 ? values[5] : "";
                Progress = IsVisible ? double.Parse(Value) * 100 / double.Parse(All) : 0;
            }
            get
            {
                return _isVisible;
            }
        }
        public string Value
        {
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
            get
            {
                return _value;
            }
        }
        public string Unit
        {
            set
            {
                _unit = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Unit"));
            }
            get
            {
                return _unit;
            }
        }
        public string All
        {
            set
            {
                _all = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("All"));
            }
            get
            {
                return _all;
            }
        }
        public string Date
        {
            // Stores the value with a fixed 'до ' prefix even when the value is empty, so Date is
            // never empty after a set. DateIsVisible tracks whether the raw value was non-empty,
            // and it is what hides the bare prefix.
            set
            {
                _date = "до " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Date"));
                DateIsVisible = value != string.Empty;
            }
            get
            {
                return _date;
            }
        }
        public bool DateIsVisible
        {
            set
            {
                _dateIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DateIsVisible"));
            }
            get
            {
                return _dateIsVisible;
            }
        }
        public string Name { set; get; }
        public double Progress
        {
            set
            {
                _progress = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Progress"));
            }
            get
            {
                return _progress;
            }
        }
        public string ImageSourse
        {
            set
            {
                _imageSourse = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ImageSourse"));
            }
            get
            {
                return _imageSourse;
            }
        }
    }
}
