/*
 * Groups services under one category heading for display. Only reassigning Category or ServiceList
 * raises a change event. Adding or removing items in the existing list raises none, since List<T>
 * does not report changes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Letai.PelvitixModels
{
    public class ServiceCategory : INotifyPropertyChanged
    {
        private string _category;
        private List<Service> _serviceList;

        public string Category
        {
            get { return _category; }
            set
            {
                _category = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Category)));
            }
        }
        public List<Service> ServiceList
        {
            get { return _serviceList; }
            set
            {
                _serviceList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ServiceList)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
