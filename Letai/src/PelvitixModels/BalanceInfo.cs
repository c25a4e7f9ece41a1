/*
 * Holds an API balance response for remaining traffic, minutes, MMS and SMS, plus widget strings
 * and a quota. Each of the four main string setters builds a fresh DetailInfo that pairs the raw
 * value with a name from Messages and an image file name. The DetailInfo property, not the string,
 * raises PropertyChanged, so listeners learn of a change through TrafficInfo, MinutesInfo, MmsInfo
 * or SmsInfo. Quote and QuoteText together feed a single QuoteInfo object. The class also inherits
 * ApiResponse, so the same instance carries whatever that base type holds.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Letai.Api;
using Letai.Helpers;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class BalanceInfo : ApiResponse, INotifyPropertyChanged
    {

        private string _traffic;
        private DetailInfo _trafficInfo;
        private string _minutes;
        private DetailInfo _minutesInfo;
        private string _mms;
        private DetailInfo _mmsInfo;
        private string _sms;
        private DetailInfo _smsInfo;

        private string _widgetSms;
        private string _widgetMms;
        private string _widgetMinutes;
        private string _widgetTraffic;

        private int _quote;
        private string _quoteText;
        private QuoteInfo _quoteInfo;


        /// <summary>
        /// Setting this string raises no event for "Traffic" itself. Only the TrafficInfo
        /// replacement notifies, and a new object is built on every set, including a null or
        /// repeated value.
        /// </summary>
        [JsonProperty("traffic")]
        public string Traffic
        {
            get { return _traffic; }
            set
            {
                _traffic = value;
                // Info reads back through the getter, so it receives the value just stored in
                // _traffic.
                TrafficInfo = new DetailInfo
                {
                    Info = Traffic,
                    Name = Messages.MobileInthernet,
                    ImageSourse = "MobileInthernet.png"
                };
            }
        }

        public DetailInfo TrafficInfo
        {
            get { return _trafficInfo; }
            set
            {
                _trafficInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TrafficInfo"));
            }
        }

        /// <summary>
        /// Follows the Traffic pattern with Messages.Minutes and "Minutes.png". The MMS and SMS
        /// setters below do the same with their own names and images.
        /// </summary>
        [JsonProperty("minutes")]
        public string Minutes
        {
            get { return _minutes; }
            set
            {
                _minutes = value;
                MinutesInfo = new DetailInfo
                {
                    Info = Minutes,
                    Name = Messages.Minutes,
                    ImageSourse = "Minutes.png"
                };
            }
        }

        public DetailInfo MinutesInfo
        {
            get { return _minutesInfo; }
            set
            {
                _minutesInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MinutesInfo"));
            }
        }

        [JsonProperty("mms")]
        public string Mms
        {
            get { return _mms; }
            set
            {
                _mms = value;
                MmsInfo = new DetailInfo
                {
                    Info = Mms,
                    Name = Messages.Mms,
                    ImageSourse = "Mms.png"
                };
            }
        }

        public DetailInfo MmsInfo
        {
            get { return _mmsInfo; }
            set
            {
                _mmsInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MmsInfo"));
            }
        }

        [JsonProperty("sms")]
        public string Sms
        {
            get { return _sms; }
            set
            {
                _sms = value;
                SmsInfo = new DetailInfo
                {
                    Info = Sms,
                    Name = Messages.Sms,
                    ImageSourse = "Sms.png"
                };
            }
        }

        public DetailInfo SmsInfo
        {
            get { return _smsInfo; }
            set
            {
                _smsInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SmsInfo"));
            }
        }

        /// <summary>
        /// The four widget strings are stored as given and only notified. Nothing here derives them
        /// from the detail values above.
        /// </summary>
        [JsonProperty("balanceSms")]
        public string WidgetSms
        {
            get { return _widgetSms; }
            set
            {
                _widgetSms = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WidgetSms"));
            }
        }

        /// <summary>
        /// Reads exactly the key "balancMms"; a response key with any other spelling leaves
        /// WidgetMms unset.
        /// </summary>
        [JsonProperty("balancMms")]
        public string WidgetMms
        {
            get { return _widgetMms; }
            set
            {
                _widgetMms = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WidgetMms"));
            }
        }


        [JsonProperty("balanceMinut")]
        public string WidgetMinutes
        {
            get { return _widgetMinutes; }
            set
            {
                _widgetMinutes = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WidgetMinutes"));
            }
        }

        [JsonProperty("balanceTrafic")]
        public string WidgetTraffic
        {
            get { return _widgetTraffic; }
            set
            {
                _widgetTraffic = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WidgetTraffic"));
            }
        }

        /// <summary>
        /// "quotamb" is an int while "quotatrafic" is text. Quote supplies the Value and QuoteText
        /// supplies the Title of the combined QuoteInfo.
        /// </summary>
        [JsonProperty("quotamb")]
        public int Quote
        {
            get { return _quote; }
            set
            {
                _quote = value;
                // QuoteInfo takes QuoteText as it is at this moment; the QuoteText setter rebuilds
                // it, so the keys may come in either order.
                QuoteInfo = new QuoteInfo{Title = QuoteText, Value = Quote};
                // The Quote notification comes after QuoteInfo is replaced, so a listener on Quote
                // already finds the matching QuoteInfo.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Quote"));
            }
        }

        [JsonProperty("quotatrafic")]
        public string QuoteText
        {
            get { return _quoteText; }
            set
            {
                _quoteText = value;
                // Because of the null check, QuoteInfo is first created only by the Quote setter,
                // and text set on its own is stored without building anything. Example:
                // "quotatrafic":"A" alone gives QuoteText "A" and QuoteInfo null. A later
                // "quotamb":10 then builds QuoteInfo with Title "A" and Value 10.
                if (QuoteInfo != null)
                    QuoteInfo = new QuoteInfo{Title = QuoteText, Value = Quote};
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("QuoteText"));
            }
        }

        public QuoteInfo QuoteInfo
        {
            get { return _quoteInfo; }
            set
            {
                _quoteInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("QuoteInfo"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
