/*
 * Holds one news message bound to the UI and filled from JSON through the JsonProperty names;
 * every bindable setter raises PropertyChanged after storing its value. The Date setter reshapes
 * the incoming text to minute precision and derives DateOrder, a DateTime used for ordering. The
 * Status setter picks the text and name colors. DateOrder, NameColor and TextColor are plain
 * auto-properties that raise no change event, so a view sees them only if it reads them after
 * those setters have run.
 */
using Letai.Helpers;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Globalization;
using Xamarin.Forms;

namespace Letai.PelvitixModels
{
    public class NewsTemplate : INotifyPropertyChanged
    {
        private string _text;
        private string _date;
        private string _messageId;
        private string _title;
        private int _typeId;
        private int _status;
        [JsonProperty("text")]
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
            }
        }
        [JsonProperty("dt")]
        public string Date
        {
            get { return _date; }
            set
            {
                // ParseExact throws on null or on text not in the expected shape. The empty catch
                // then leaves _date and DateOrder at their previous values and raises no event.
                try
                {
                    // The third two-digit group is read by ff as hundredths of a second and is
                    // dropped by the output format. So text ending in "14:30:25" is stored ending
                    // in "14:30".
                    _date = DateTime.ParseExact(value, "dd.MM.yyyy HH:mm:ff", CultureInfo.InvariantCulture).ToString("dd.MM.yyyy HH:mm");
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Date)));
                    // Re-parses the shortened text day first, whatever the device culture, so
                    // DateOrder has minute precision.
                    DateOrder = DateTime.ParseExact(Date, "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Stays at DateTime.MinValue until a Date value parses; within this class the Date setter
        /// is its only writer.
        /// </summary>
        public DateTime DateOrder { get; set; }

        public Color NameColor { get; set; }

        public Color TextColor { get; set; }

        [JsonProperty("message_id")]
        public string MessageId
        {
            get { return _messageId; }
            set
            {
                _messageId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MessageId)));
            }
        }
        [JsonProperty("caption")]
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
            }
        }
        [JsonProperty("type_id")]
        public int TypeId
        {
            get { return _typeId; }
            set
            {
                _typeId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TypeId)));
            }
        }
        [JsonProperty("status_message")]
        public int Status
        {
            get { return _status; }
            set
            {
                _status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
                // Status 0 gives black text with a blue name; any other value, negative included,
                // grays both. The colors are assigned after the Status event has been raised.
                if (Status == 0)
                {
                    TextColor = Color.Black;
                    NameColor = Colors.BlueColor;
                }
                else
                {
                    TextColor = Colors.GrayColor;
                    NameColor = Colors.GrayColor;
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
