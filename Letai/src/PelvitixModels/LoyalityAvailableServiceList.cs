/*
 * Wraps a single service id read from the JSON key id; LoyalityProductItem.ServiceList holds
 * these, and setting Id raises PropertyChanged.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Letai.PelvitixModels
{
    public class LoyalityAvailableServiceList : INotifyPropertyChanged
    {
        string _id;
        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Id"));
            }
        }
    }
}
