/*
 * Holds one loyalty office as a name and id pair, read from the JSON keys office_name and
 * office_id and kept as strings. Each setter stores the value and raises PropertyChanged; there is
 * no other logic.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class LoyalityOfficeItem : INotifyPropertyChanged
    {
        string _name;
        string _id;

        public event PropertyChangedEventHandler PropertyChanged;


        [JsonProperty("office_name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }

        [JsonProperty("office_id")]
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
