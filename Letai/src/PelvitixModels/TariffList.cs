/*
 * API response listing the current tariff, the available tariffs and two request-info objects,
 * each deserialized from its JSON key. Every setter raises PropertyChanged with the property's
 * name, so notifications fire only when a whole value is replaced.
 */
using System.Collections.Generic;
using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class TariffList : ApiResponse, System.ComponentModel.INotifyPropertyChanged
    {
        Tariff _currentTariff;
        List<Tariff> _availableTariffList;
        RequestInfo _requestInfo;
        RequestTariffInfo _requestTariffInfo;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("currentTariff")]
        public Tariff CurrentTariff
        {
            get { return _currentTariff; }
            set
            {
                // Changes made inside the current Tariff raise PropertyChanged on that Tariff, not
                // on this list.
                _currentTariff = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("CurrentTariff"));
            }
        }

        [JsonProperty("availableTariffs")]
        public List<Tariff> AvailableTariffList
        {
            get { return _availableTariffList; }
            set
            {
                // A plain List gives no collection notifications: adding or removing items leaves
                // bindings stale, so assign a new list to refresh them.
                _availableTariffList = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("AvailableTariffList"));
            }
        }

        [JsonProperty("request")]
        public RequestInfo RequestInfo
        {
            get { return _requestInfo; }
            set
            {
                _requestInfo = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("RequestInfo"));
            }
        }


        /// <summary>
        /// The JSON key differs from the property name, so renaming the property keeps the wire
        /// format, but changing the attribute does not.
        /// </summary>
        [JsonProperty("newchangetariffsinfo")]
        public RequestTariffInfo RequestTariffInfo
        {
            get { return _requestTariffInfo; }
            set { _requestTariffInfo = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("RequestTariffInfo")); }
        }
    }
}
