/*
 * API response describing a money transfer: the minimum and maximum allowed sums, a description
 * and a result code, each raising PropertyChanged when set. Nothing here checks that MinSum is not
 * greater than MaxSum or gives any meaning to the result code.
 */
using System;
using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class TransferMoney : ApiResponse, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// If the key is absent the value stays 0, which cannot be told apart from a real zero
        /// limit.
        /// </summary>
        [JsonProperty("p_imaxpayvolume")]
        public Int32 MaxSum
        {
            get { return _maxSum; }
            set
            {
                _maxSum = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("MaxSum"));
            }
        }

        [JsonProperty("p_iminpayvolume")]
        public Int32 MinSum
        {
            get { return _minSum; }
            set
            {
                _minSum = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("MinSum"));
            }
        }

        [JsonProperty("p_vcDescription")]
        public String Description
        {
            get { return _description; }
            set
            {
                _description = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Description"));
            }
        }

        /// <summary>
        /// Stored as the raw integer from p_iResult with no conversion to a boolean, so callers
        /// decide which codes mean that a transfer is allowed.
        /// </summary>
        [JsonProperty("p_iResult")]
        public int CanTransfer
        {
            get { return _canTransfer; }
            set
            {
                _canTransfer = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("CanTransfer"));
            }
        }

        Int32 _maxSum;
        Int32 _minSum;
        String _description;
        int _canTransfer;


    }
}
