/*
 * Describes one camera recorder read from JSON: its equipment name, Domen, Source and the Stream
 * value used as the video source. VideoPage passes its own Domen and Source to
 * ApiClient.GetCameraRecoder and plays the returned item's Stream. Each setter stores the value
 * and raises PropertyChanged with the property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class CameraRecorderItem : INotifyPropertyChanged
    {
        private string _name;
        private string _domen;
        private string _source;
        private string _stream;



        [JsonProperty("equ_name")]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }
        [JsonProperty("domen")]
        public string Domen
        {
            get { return _domen; }
            set
            {
                _domen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Domen"));
            }
        }
        [JsonProperty("videosource")]
        public string Source
        {
            get { return _source; }
            set
            {
                _source = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Source"));
            }
        }
        /// <summary>
        /// Stays null when the reply lacks "stream". VideoPage reports that case as a load failure
        /// instead of playing.
        /// </summary>
        [JsonProperty("stream")]
        public string Stream
        {
            get { return _stream; }
            set
            {
                _stream = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Stream"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
