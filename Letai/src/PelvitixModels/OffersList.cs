/*
 * Deserializes an offer list from an API response and rotates CurrentOffer through it like a
 * carousel. Assigning OfferList picks the offer at the shared static index. Each CurrentOffer
 * assignment raises its change event and starts NextOffer on the thread pool. NextOffer advances
 * the index, waits five seconds and assigns CurrentOffer again, so the cycle repeats every five
 * seconds.
 */
using Letai.Api;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Letai.PelvitixModels
{
    public class OffersList : ApiResponse, INotifyPropertyChanged
    {
        private List<Offer> _offerList;
        private Offer _currentOffer;
        /// <summary>
        /// Static, so every OffersList instance reads and advances the same position.
        /// </summary>
        private static int _selectedIndex;

        [JsonProperty("offers")]
        public List<Offer> OfferList
        {
            get { return _offerList; }
            set
            {
                _offerList = value;
                // An empty list leaves CurrentOffer as it was and starts no rotation.
                if (value.Count > 0)
                {
                    CurrentOffer = value[_selectedIndex % value.Count];
                }
            }
        }
        public Offer CurrentOffer
        {
            get { return _currentOffer; }
            set
            {
                _currentOffer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentOffer)));
                // From the second offer on, change events are raised from a thread-pool thread,
                // not from the caller's.
                Task.Run(() => { NextOffer(); });
            }
        }
        private async void NextOffer()
        {
            _selectedIndex++;
            // Wraps to the start: with 3 offers the index runs 1, 2, 0, 1. Another list may have
            // moved the shared index further, so it is also taken modulo the count.
            if (_selectedIndex >= OfferList.Count)
            {
                _selectedIndex = 0;
            }
            await Task.Delay(5000);
            CurrentOffer = OfferList[_selectedIndex % OfferList.Count];
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
