/*
 * Holds one complex tariff plan as read from JSON: its price, full condition text, name, id and
 * the ids of the single tariffs it bundles. Newtonsoft.Json fills each property through its setter
 * using the JsonProperty key. Every setter stores the value and then raises PropertyChanged with
 * the property name, so a bound view refreshes on each assignment.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Letai.PelvitixModels
{
    public class ComplexTP : INotifyPropertyChanged
    {
        string _price;
        string _fullCondition;
        string _complexName;
        List<string> _monotariffsId;
        string _id;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("price")]
        public string Price
        {
            get
            {
                return _price;
            }
            set
            {
                _price = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Price"));
            }
        }

        [JsonProperty("fullcondition")]
        public string FullCondition
        {
            get
            {
                return _fullCondition;
            }
            set
            {
                _fullCondition = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FullCondition"));
            }
        }

        [JsonProperty("complexName")]
        public string ComplexName
        {
            get
            {
                return _complexName;
            }
            set
            {
                _complexName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ComplexName"));
            }
        }

        /// <summary>
        /// Maps the JSON key monotarifIds. Only replacing the whole list raises PropertyChanged;
        /// adding to or removing from the returned list does not.
        /// </summary>
        [JsonProperty("monotarifIds")]
        public List<string> MonotariffsId
        {
            get
            {
                return _monotariffsId;
            }
            set
            {
                _monotariffsId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MonotariffsId"));
            }
        }

        /// <summary>
        /// Maps the JSON key with a capital I, unlike the lower-case keys above.
        /// </summary>
        [JsonProperty("Id")]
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
