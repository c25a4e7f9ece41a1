/*
 * Holds one detalization request entry read from JSON: its request id, a date and a period, all
 * kept as raw strings. Each setter stores the value and raises PropertyChanged with the property
 * name. Nothing is parsed or validated here, so formats are whatever the JSON carries.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class DetalizationUnit : INotifyPropertyChanged
    {
        string _requestId;
        string _date;
        string _period;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Maps the snake_case key request_id.
        /// </summary>
        [JsonProperty("request_id")]
        public string RequestId
        {
            get
            {
                return _requestId;
            }
            set
            {
                _requestId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RequestId"));
            }
        }
        [JsonProperty("date")]
        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Date"));
            }
        }
        [JsonProperty("period")]
        public string Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Period"));
            }
        }
    }
}
