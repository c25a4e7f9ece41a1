/*
 * Holds one customer account deserialized from JSON, with notifying properties so bound views
 * refresh. Setting Balance also stamps the current time into BalanceText, and setting
 * RoumingBalance recomputes IsRoumingBalanceVisible, so both derived values follow every new
 * balance without separate calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Letai.Helpers;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class Account: INotifyPropertyChanged
    {
        [JsonProperty("accountId")]
        public string Id { get; set; }
        [JsonProperty("accountType")]
        public string Type { get; set; }
        [JsonProperty("balance")]
        public string Balance
        {
            get { return _balance; }
            set
            {
                _balance = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Balance"));
                // Runs after the Balance notification, so listeners see the new balance first. At
                // 14:05 this stores "14:05", and BalanceText then reads as Messages.Balance
                // followed by " 14:05".
                BalanceText = $"{DateTime.Now:HH:mm}";
            }
        }

        public string BalanceText
        {
            // The getter does not return what was set: it prefixes the stored time with
            // Messages.Balance.
            get { return $"{Messages.Balance} {_balanceTime}"; }
            set
            {
                _balanceTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BalanceText"));
            }
        }
        [JsonProperty("abonements")]
        public List<ContractType> ContractTypesList { get; set; }
        [JsonProperty("complexTp")]
        public ComplexTP ComplexTp { get; set; }
        [JsonProperty("promo")]
        public Service Promo { get; set; }
        [JsonProperty("camelbalance")]
        public string RoumingBalance
        {
            get { return _roumingBalance; }
            set
            {
                _roumingBalance = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RoumingBalance"));
                // Only the exact string "0,00" hides the rouming balance; null, "0" or "0.00" all
                // compare unequal and make it visible.
                IsRoumingBalanceVisible = RoumingBalance != "0,00";
            }
        }

        private string _balance;
        private string _balanceTime;
        private string _roumingBalance;
        private bool _isRoumingBalanceVisible;

        public bool IsRoumingBalanceVisible
        {
            get { return _isRoumingBalanceVisible; }
            set
            {
                _isRoumingBalanceVisible = value; 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsRoumingBalanceVisible"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
