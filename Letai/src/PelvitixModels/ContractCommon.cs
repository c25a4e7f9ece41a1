/*
 * Models one subscriber contract for display. JSON fields read by Newtonsoft.Json come in through
 * setters, and several setters derive display state from them. Setting Type, Status, Phone, the
 * together account, the notification phone, the advertising flag or the extra phone recomputes
 * dependent visibility flags or ready-made Russian text. The setter raises PropertyChanged for its
 * own property before it updates the derived ones. Getters of several string properties return a
 * fixed sentence wrapped around the stored value rather than the value itself. Balance, services,
 * tariffs and request info have no JsonProperty attribute here and only announce replacement of
 * the whole object.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Letai.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace Letai.PelvitixModels
{
    public class ContractCommon : INotifyPropertyChanged
    {
        string _id;
        string _type;
        string _accountId;
        bool _isComplexTp;
        string _serviceComplexName;
        string _address;
        string _tariffId;
        string _tariffInComplexId;
        string _tariff;
        string _status;
        bool _isDebitorBlockVisible;
        bool _isBlockSimToggled;
        string _blockSimOrderId;
        string _phone;
        string _togetherAccountId;
        bool _togetherAccountAddIsVisible;
        bool _togetherAccountCloseIsVisible;
        string _extraPhoneNotification;
        bool _extraPhoneNotificationCloseIsVisible;
        bool _extraPhoneNotificationAddIsVisible;
        BalanceInfo _balanceInfo;
        List<Service> _serviceCollection;
        List<Service> _recommendedServices;
        Tariff _currentTariff;
        List<Tariff> _availableTariffList;
        RequestInfo _requestInfo;
        RequestTariffInfo _requestTariffInfo;
        /// <summary>
        /// Holds the bare phone value; the NotificationPhoneText getter builds the full sentence
        /// around it.
        /// </summary>
        string _notificationPhoneText;
        int _advertSubscribtion;
        string _advertSubscribtionText;
        string _extraPhone;
        string _extraPhoneText;
        bool _extraPhoneIsVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Id comes from the JSON key abonementNumber.
        /// </summary>
        [JsonProperty("abonementNumber")]
        public string Id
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

        [JsonProperty("abonementTypeName")]
        public string Type
        {
            get
            {
                return _type;
            }
            // Also recomputes IsDetalVisible, which is false only when Type equals
            // Messages.TelevisionType and true for every other value, including null.
            // IsDetalVisible is a plain auto-property, so this assignment raises no change event
            // of its own.
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
                IsDetalVisible = Type != Messages.TelevisionType;
            }
        }

        [JsonProperty("accountId")]
        public string AccountId
        {
            get
            {
                return _accountId;
            }
            set
            {
                _accountId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AccountId"));
            }
        }

        [JsonIgnore]
        public bool IsComplexTp
        {
            get
            {
                return _isComplexTp;
            }
            // IsComplexTp is not read from JSON, so it stays false until code sets it. When true,
            // this copies the current Type into ServiceComplexName; when false, it uses
            // Messages.Services. A later change of Type does not update ServiceComplexName, so
            // Type must be set first.
            set
            {
                _isComplexTp = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsComplexTp"));
                ServiceComplexName = IsComplexTp ? Type : Messages.Services;
            }
        }
        /// <summary>
        /// The getter returns Messages.Services while the stored value is null.
        /// </summary>
        public string ServiceComplexName
        {
            get
            {
                return _serviceComplexName ?? Messages.Services;
            }
            set
            {
                _serviceComplexName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ServiceComplexName"));
            }
        }
        [JsonProperty("connectionAddress")]
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Address"));
            }
        }


        /// <summary>
        /// Computed from Address on every read and raises no change event. An empty or null
        /// address, or the exact Wi-Fi connection text, yields a fixed default city. Otherwise it
        /// returns the text before the first comma, so 'A, B, C' gives 'A', and an address with no
        /// comma is returned whole.
        /// </summary>
        public string City
        {
            get
            {
                if (string.IsNullOrEmpty(Address) || Address == "Подключение по WiFi")
                {
                    return "г.Казань";
                }
                else
                {
                    return Address.Split(',')[0];
                }
            }
        }

        [JsonProperty("tariffPlanId")]
        public string TariffId
        {
            get
            {
                return _tariffId;
            }
            set
            {
                _tariffId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TariffId"));
            }
        }

        /// <summary>
        /// Maps the JSON key guid and is kept separate from TariffId, which comes from
        /// tariffPlanId.
        /// </summary>
        [JsonProperty("guid")]
        public string TariffInComplexId
        {
            get
            {
                return _tariffInComplexId;
            }
            set
            {
                _tariffInComplexId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TariffInComplexId"));
            }
        }

        [JsonProperty("tariffPlan")]
        public string Tariff
        {
            get
            {
                return _tariff;
            }
            set
            {
                _tariff = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Tariff"));
            }
        }

        [JsonProperty("status")]
        public string Status
        {
            get
            {
                return _status;
            }
            // Recomputes IsDebitorBlockVisible. It is true only when Status equals the exact
            // blocked-status text, compared case-sensitively, so any other value, including null,
            // hides the debtor block.
            set
            {
                _status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Status"));
                IsDebitorBlockVisible = Status == "Блокирован";
            }
        }

        public bool IsDebitorBlockVisible
        {
            get
            {
                return _isDebitorBlockVisible;
            }
            set
            {
                _isDebitorBlockVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsDebitorBlockVisible"));
            }
        }

        /// <summary>
        /// IsBlockSimToggled and BlockSimOrderId carry no JsonProperty attribute and no derived
        /// logic; they only store a value and raise PropertyChanged.
        /// </summary>
        public bool IsBlockSimToggled
        {
            get
            {
                return _isBlockSimToggled;
            }
            set
            {
                _isBlockSimToggled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsBlockSimToggled"));
            }
        }

        public string BlockSimOrderId
        {
            get
            {
                return _blockSimOrderId;
            }
            set
            {
                _blockSimOrderId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BlockSimOrderId"));
            }
        }

        [JsonProperty("phoneNumber")]
        public string Phone
        {
            get
            {
                return _phone;
            }
            // Also copies the number into NotificationPhoneText, so the instruction sentence there
            // names this phone. A later direct assignment to NotificationPhoneText overrides it
            // until Phone is set again.
            set
            {
                _phone = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Phone"));
                NotificationPhoneText = _phone;
            }
        }

        [JsonProperty("togetherAccount")]
        public string TogetherAccountId
        {
            // Returns a fixed Russian sentence followed by the stored account id, not the id
            // itself. Reading the property or serializing the object back therefore yields that
            // sentence, and with nothing stored the sentence ends with no id.
            get
            {
                return "Деньги будут возвращаться на лицевой счет " + _togetherAccountId;
            }
            // Drives the add/close pair: an empty string shows the add control and hides the close
            // control, and any other value does the reverse. Null is not equal to the empty
            // string, so null hides add and shows close.
            set
            {
                _togetherAccountId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TogetherAccountId"));
                TogetherAccountAddIsVisible = _togetherAccountId == "";
                TogetherAccountCloseIsVisible = _togetherAccountId != "";
            }
        }

        public bool TogetherAccountAddIsVisible
        {
            get
            {
                return _togetherAccountAddIsVisible;
            }
            set
            {
                _togetherAccountAddIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TogetherAccountAddIsVisible"));
            }
        }

        public bool TogetherAccountCloseIsVisible
        {
            get
            {
                return _togetherAccountCloseIsVisible;
            }
            set
            {
                _togetherAccountCloseIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TogetherAccountCloseIsVisible"));
            }
        }

        [JsonProperty("phoneNotification")]
        public string ExtraPhoneNotification
        {
            get
            {
                // Follows the TogetherAccountId pattern: the stored digits D read back as a
                // notification sentence ending in +D, so serialization writes the sentence, not
                // the bare digits.
                return "Номер для получения оповещений: +" + _extraPhoneNotification;
            }
            // An empty string shows the add control; anything else, including null, shows the
            // close control.
            set
            {
                _extraPhoneNotification = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExtraPhoneNotification"));
                ExtraPhoneNotificationAddIsVisible = _extraPhoneNotification == "";
                ExtraPhoneNotificationCloseIsVisible = _extraPhoneNotification != "";
            }
        }

        public bool ExtraPhoneNotificationCloseIsVisible
        {
            get
            {
                return _extraPhoneNotificationCloseIsVisible;
            }
            set
            {
                _extraPhoneNotificationCloseIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExtraPhoneNotificationCloseIsVisible"));
            }
        }
        public bool ExtraPhoneNotificationAddIsVisible
        {
            get
            {
                return _extraPhoneNotificationAddIsVisible;
            }
            set
            {
                _extraPhoneNotificationAddIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExtraPhoneNotificationAddIsVisible"));
            }
        }

        /// <summary>
        /// BalanceInfo, the two service lists, the current and available tariffs and both request
        /// infos have no JsonProperty attribute. Replacing any of them raises PropertyChanged, but
        /// changes made inside the held object or list do not.
        /// </summary>
        public BalanceInfo BalanceInfo
        {
            get
            {
                return _balanceInfo;
            }
            set
            {
                _balanceInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BalanceInfo"));
            }
        }
        public List<Service> ServiceCollection
        {
            get
            {
                return _serviceCollection;
            }
            set
            {
                _serviceCollection = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ServiceCollection"));
            }
        }
        public List<Service> RecommendedServices
        {
            get
            {
                return _recommendedServices;
            }
            set
            {
                _recommendedServices = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RecommendedServices"));
            }
        }
        public Tariff CurrentTariff
        {
            get
            {
                return _currentTariff;
            }
            set
            {
                _currentTariff = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentTariff"));
            }
        }
        public List<Tariff> AvailableTariffList
        {
            get
            {
                return _availableTariffList;
            }
            set
            {
                _availableTariffList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AvailableTariffList"));
            }
        }
        public RequestInfo RequestInfo
        {
            get
            {
                return _requestInfo;
            }
            set
            {
                _requestInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RequestInfo"));
            }
        }
        public RequestTariffInfo RequestTariffInfo
        {
            get
            {
                return _requestTariffInfo;
            }
            set
            {
                _requestTariffInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RequestTariffInfo"));
            }
        }
        /// <summary>
        /// Computed on each read and raises no change event. It returns orange when Type equals
        /// Messages.Mobile and blue for every other type, including null.
        /// </summary>
        public Color MainColor
        {
            get
            {
                if (Type == Messages.Mobile)
                {
                    return Colors.OrangeColor;
                }
                else
                {
                    return Colors.BlueColor;
                }
            }

        }
        public string NotificationPhoneText
        {
            get
            {
                // Always embeds the stored value in a fixed instruction that asks for a ten-digit
                // notification number, so a null value still yields the sentence with a gap where
                // the phone would be.
                return "Для подключения услуги для номера " + _notificationPhoneText + " введите десятизначный номер телефона для получения оповещений, например 9001112233 ";
            }
            set
            {
                _notificationPhoneText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NotificationPhoneText"));
            }
        }

        [JsonProperty("advertising")]
        public int AdvertSubscribtion
        {
            // Any positive value sets AdvertSubscribtionText to the disable label, and zero or a
            // negative value sets the enable label. For example, 1 gives 'Отключить' and 0 gives
            // 'Подключить'. The text stays null until this setter has run once.
            set
            {
                _advertSubscribtion = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AdvertSubscribtion"));
                AdvertSubscribtionText = AdvertSubscribtion > 0 ? "Отключить" : "Подключить";
            }
            get
            {
                return _advertSubscribtion;
            }
        }
        public string AdvertSubscribtionText
        {
            set
            {
                _advertSubscribtionText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AdvertSubscribtionText"));
            }
            get
            {
                return _advertSubscribtionText;
            }
        }
        /// <summary>
        /// Plain auto-properties without change notification. IsDetalVisible is written by the Type
        /// setter; IsServiceButtonVisible is not written anywhere in this class.
        /// </summary>
        public bool IsServiceButtonVisible { set; get; }
        public bool IsDetalVisible { set; get; } 

        [JsonProperty("PelvitixPhone")]
        public string ExtraPhone
        {
            get
            {
                return _extraPhone;
            }
            // Null or empty produces a fixed text saying no contact number was found and that an
            // office visit with a passport is needed, and it hides the phone block. Any other
            // value produces a text saying the wired-internet login and password will be sent to
            // that number, and it shows the block.
            set
            {
                _extraPhone = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExtraPhone"));
                if (string.IsNullOrEmpty(ExtraPhone))
                {
                    ExtraPhoneText = "Не найден контактный номер телефона, для изменения персональных данных нужно обратиться в ближайший офис Таттелеком. При себе необходимо иметь паспорт.";
                    ExtraPhoneIsVisible = false;
                }
                else
                {
                    ExtraPhoneText = "На указанный Вами контактный номер " + ExtraPhone + " будет выслан логин и пароль от проводного интернета";
                    ExtraPhoneIsVisible = true;
                }
            }
        }

        /// <summary>
        /// ExtraPhoneText and ExtraPhoneIsVisible are derived by the ExtraPhone setter, so a direct
        /// assignment is overwritten the next time ExtraPhone is set.
        /// </summary>
        public string ExtraPhoneText
        {
            get
            {
                return _extraPhoneText;
            }
            set
            {
                _extraPhoneText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExtraPhoneText"));
            }
        }

        public bool ExtraPhoneIsVisible
        {
            get
            {
                return _extraPhoneIsVisible;
            }
            set
            {
                _extraPhoneIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExtraPhoneIsVisible"));
            }
        }
    }
}
