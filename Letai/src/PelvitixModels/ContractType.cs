/*
 * Groups the contracts of one type for an expandable list. JSON supplies the type name and its
 * items, Name shows the type with its item count, and toggling IsVisible swaps the expand arrow
 * image.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class ContractType : INotifyPropertyChanged
    {
        bool _isVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("type")]
        public string Type { set; get; }

        [JsonProperty("items")]
        public List<ContractCommon> ContractCollection { set; get; }

        /// <summary>
        /// Reads ContractCollection.Count, so it needs a non-null collection; type Mobile with 3
        /// items gives 'Mobile (3)'. It raises no change event.
        /// </summary>
        public string Name
        {
            get
            {
                return string.Format("{0} ({1})", Type, ContractCollection.Count);
            }
        }
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsVisible"));
                ExpandImage = (IsVisible) ? "ExpandTrue.png" : "ExpandFalse.png";
            }
        }
        /// <summary>
        /// Starts at the collapsed image to match IsVisible's default of false.
        /// </summary>
        string _expandImage = "ExpandFalse.png";
        public string ExpandImage
        {
            get
            {
                return _expandImage;
            }
            set
            {
                _expandImage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExpandImage"));
            }
        }
    }
}
