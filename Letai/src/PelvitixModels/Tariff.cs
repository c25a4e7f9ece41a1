/*
 * Model of one tariff, filled by Newtonsoft.Json from the keys named in the JsonProperty
 * attributes and bound to the UI through INotifyPropertyChanged. Most setters store the value and
 * then raise PropertyChanged with the property's name. The Price setter also recomputes
 * PriceVisible. FullCondition and Uri are auto-properties and raise nothing. CompareTo orders
 * tariffs by Name, and MainColor is backed by a static value shared by all instances.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace Letai.PelvitixModels
{
    public class Tariff : IComparable, System.ComponentModel.INotifyPropertyChanged
    {
        [JsonProperty("tariffId")]
        public String Id
        {
            get { return _id; }
            set
            {
                _id = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }

        [JsonProperty("title")]
        public String Name
        {
            get { return _name; }
            set
            {
                _name = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Name"));
            }
        }

        [JsonProperty("price")]
        public string Price
        {
            get { return _price; }
            set
            {
                _price = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Price"));
                // Runs on every Price assignment, including during deserialization: null gives
                // false, any string (even "") gives true; if the JSON has no price key the setter
                // never runs and PriceVisible stays false.
                PriceVisible = Price != null;
            }
        }
        public bool PriceVisible
        {
            get
            {
                return _priceVisible;
            }
            set
            {
                _priceVisible = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("PriceVisible"));
            }
        }

        [JsonProperty("shortDescription")]
        public String Description
        {
            get { return _description; }
            set
            {
                _description = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Description"));
            }
        }

        [JsonProperty("fullCondition")]
        public string FullCondition
        {
            // Auto-property, so later changes raise no PropertyChanged and bound views will not
            // refresh.
            get;
            set;
        }

        [JsonProperty("changeCost")]
        public string ChangedCost
        {
            get { return _changeCost; }
            set
            {
                _changeCost = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("ChangedCost"));
            }
        }

        [JsonProperty("sizing")]
        public String Sizing
        {
            get { return _sizing; }
            set
            {
                _sizing = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Sizing"));
            }
        }

        [JsonProperty("uri")]
        public String Uri
        {
            get;
            set;
        }

        public int CompareTo(object obj)
        {
            Tariff tariff = obj as Tariff;
            // Null or any non-Tariff object returns 1, so it sorts before this tariff.
            if (tariff == null) return 1;

            // Ordinal comparison is case-sensitive and culture-independent, e.g. "Z" sorts before
            // "b"; a null Name sorts before any non-null Name.
            return String.Compare(Name, tariff.Name, StringComparison.Ordinal);
        }

        string _id;
        string _name;
        string _price;
        bool _priceVisible;
        string _description;
        string _changeCost;
        string _sizing;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads and writes the static SourseColor, so setting it on one tariff changes MainColor
        /// for every Tariff, and no PropertyChanged is raised.
        /// </summary>
        public Color MainColor
        {
            get { return SourseColor; }
            set { 
                SourseColor = value;
            }
        }

        public static Color SourseColor { get; set; }

        [JsonProperty("abonidstr")]
        public string ComplexAbonId
        {
            get { return _complexAbonId; }
            set
            {
                _complexAbonId = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("ComplexAbonId"));
            }
        }

        [JsonProperty("types")]
        public string ComplexTariffTypes
        {
            get { return _complexTariffTypes; }
            set
            {
                _complexTariffTypes = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("ComplexTariffTypes"));
            }
        }

        string _complexAbonId;
        string _complexTariffTypes;
    }
}
