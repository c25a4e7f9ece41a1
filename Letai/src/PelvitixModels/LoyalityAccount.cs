/*
 * Represents a loyalty account as part of an API response. The id, bonus points and debtor value
 * come from JSON, while Client and ContractList are plain properties. Setting Bonus also writes a
 * display sentence into Points.
 */
using System.ComponentModel;
using Letai.Api;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class LoyalityAccount : ApiResponse, INotifyPropertyChanged
    {
        int _id;
        int _bonus;
        int _debitor;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("loy_id")]
        public int Id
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
        public Client Client { set; get; }
        public List<ContractCommon> ContractList { set; get; }
        public string Points { set; get; }

        [JsonProperty("points")]
        public int Bonus {
            get
            {
                return _bonus;
            }
            // The setter rebuilds Points, so 150 gives 'На счету 150 баллов'. Points itself raises
            // no change event, so only the Bonus notification signals the new text.
            set
            {
                _bonus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bonus"));
                Points = "На счету " + _bonus + " баллов";
            }

        }

        [DefaultValue(0)]
        [JsonProperty("debitor")]
        public int Debitor {
            get
            {
                return _debitor;
            }
            set
            {
                _debitor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Debitor"));
            }
        }
    }
}
