/*
 * Carries the API reply to a SIM block or unlock request: the request id under "reqId" and the
 * unlock flag under "unlock", each raising PropertyChanged when set, on top of whatever
 * ApiResponse holds.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{

    public class BlockSim : ApiResponse, INotifyPropertyChanged
    {
        private string _orderId;
        private bool _isUnlocked;

        [JsonProperty("reqId")]
        public string OrderId
        {
            get { return _orderId; }
            set
            {
                _orderId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OrderId"));
            }
        }
        /// <summary>
        /// A false value and a missing "unlock" key both leave this false, since a bool starts as
        /// false.
        /// </summary>
        [JsonProperty("unlock")]
        public bool IsUnlocked
        {
            get { return _isUnlocked; }
            set
            {
                _isUnlocked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsUnlocked"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
