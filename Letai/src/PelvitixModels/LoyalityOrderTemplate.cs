/*
 * Holds one loyalty order as read from JSON: request id, product name, quantity, status and start
 * date. All values stay strings, except that the date is normalized on assignment. Each setter
 * raises PropertyChanged.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class LoyalityOrderTemplate : INotifyPropertyChanged
    {
        string _id;
        string _name;
        string _quantity;
        string _orderStatus;
        string _date;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("request_id")]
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
        [JsonProperty("product_name")]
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
        /// <summary>
        /// Quantity is kept as the raw string from JSON, not as a number.
        /// </summary>
        [JsonProperty("quantity")]
        public string Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Quantity"));
            }
        }
        [JsonProperty("request_status")]
        public string OrderStatus
        {
            get
            {
                return _orderStatus;
            }
            set
            {
                _orderStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OrderStatus"));
            }
        }
        [JsonProperty("date_start")]
        public string Date {
            get
            {
                return _date;
            }
            set
            {
                // Parses the incoming text with DateTime.Parse under the current culture and keeps
                // only day, month and year as dd-MM-yyyy, dropping any time part. Null throws
                // ArgumentNullException and unparseable text throws FormatException, so the
                // exception surfaces from whatever assigns the value, including deserialization.
                _date = System.DateTime.Parse(value).ToString("dd-MM-yyyy");
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Date"));
            }
        }
    }
}
