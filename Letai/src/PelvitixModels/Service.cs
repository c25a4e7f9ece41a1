/*
 * Represents one service of an account, bindable to the UI and filled from JSON through the
 * JsonProperty names. Most raw setters store the value, raise their own PropertyChanged, then
 * assign derived properties that raise theirs. The derived properties are a display text built
 * from a fixed Russian prefix, a visibility flag set from whether the raw value is null, and
 * sometimes a color. OrderId drives IsToggled and TextColor, and CompareTo sorts ordered services
 * first. EndDate cascades through IsEndDateVisible into IsCancelEnabled, and CategoryName maps a
 * type code to a category heading.
 */
using Letai.Helpers;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Letai.PelvitixModels
{
    public class Service : IComparable, INotifyPropertyChanged
    {
        private string _id;
        private string _price;
        /// <summary>
        /// Label fields like this one hold the prefixed text built by their setters, not the bare
        /// value.
        /// </summary>
        private string _priceText;
        private string _orderId;
        private Color _textColor;
        private string _name;
        private string _type;
        private string _activationCode;
        private string _activationText;
        /// <summary>
        /// Visibility flags like this one carry no JSON name attribute; the matching raw setters
        /// assign them.
        /// </summary>
        private bool _activationCodeIsVisible;
        private string _antivirusId;
        private string _antivirusLicenseCount;
        private string _antivirusLicenseCountText;
        private bool _antivirusLicenseCountIsVisible;
        private string _mobileAntivirusDistributive;
        private string _mobileAntivirusText;
        private bool _mobileAntivirusIsVisible;
        private string _endDate;
        private string _startDate;
        private string _endText;
        private string _startText;
        private bool _isEndDateVisible;
        private bool _isStartDateVisible;
        private bool _isCancelEnabled;
        private string _fullDescription;
        private string _shortDescription;
        private bool _isMoreInfoVisible;
        private string _windowsDistributive;
        private bool _windowsDistributiveIsVisible;
        private string _macDistributive;
        private bool _macDistributiveIsVisible;
        private string _androidDistributive;
        private bool _androidDistributiveIsVisible;
        private string _iosDistributive;
        private bool _iosDistributiveIsVisible;
        private string _androidConfigDistributive;
        private bool _androidConfigDistributiveIsVisible;
        private string _megogoFlag;
        private int _megogoDiscount;
        private bool _megogoIsSaleExist;
        private string _megogoLogin;
        private bool _megogoNeedRegister;
        private bool _megogoIsActive;

        [JsonProperty("serviceId")]
        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Id)));
            }
        }
        [JsonProperty("servicePrice")]
        public string Price
        {
            get { return _price; }
            set
            {
                _price = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Price)));
                // Copies Price into the label. A null Price still yields the bare prefix, since
                // string concatenation treats null as empty.
                PriceText = Price;
            }
        }

        public string PriceText
        {
            get { return _priceText; }
            set
            {
                _priceText = "Стоимость: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PriceText)));
            }
        }

        [JsonProperty("orderId")]
        public string OrderId
        {
            get { return _orderId; }
            set
            {
                _orderId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderId)));
                // Computed after _orderId is stored, because IsToggled reads OrderId. Any non-null
                // id gives blue and null gives gray.
                TextColor = IsToggled ? Colors.BlueColor : Colors.GrayColor;
            }
        }

        /// <summary>
        /// Only null counts as not ordered, so an empty OrderId still makes the service toggled. No
        /// change event is raised for IsToggled itself, only for OrderId and TextColor.
        /// </summary>
        public bool IsToggled => OrderId != null;

        public Color TextColor
        {
            get { return _textColor; }
            set
            {
                _textColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextColor)));
            }
        }

        [JsonProperty("serviceName")]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }
        [JsonProperty("serviceType")]
        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Type)));
            }
        }
        [JsonProperty("activationCode")]
        public string ActivationCode
        {
            get { return _activationCode; }
            set
            {
                _activationCode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActivationCode)));
                // A null code yields the bare prefix in ActivationText, and
                // ActivationCodeIsVisible hides it. Both are derived after the ActivationCode
                // event is raised.
                ActivationText = ActivationCode ?? "";
                ActivationCodeIsVisible = ActivationCode != null;
                // Orange only when a code is present and contains the marker text in the
                // condition; a null code or any other text gives gray. The null test must come
                // first, since calling Contains on a null string would throw.
                ActivationCodeColor = ActivationCode != null && ActivationCode.Contains("Ожидайте") ? Colors.OrangeColor : Colors.GrayColor;
            }
        }

        /// <summary>
        /// Plain auto-property with no change event; the ActivationCode setter writes it.
        /// </summary>
        public Color ActivationCodeColor { get; set; }

        public string ActivationText
        {
            get { return _activationText; }
            set
            {
                // Concatenation turns a null value into the bare prefix, so after a set this label
                // is never null.
                _activationText = "Код активации: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActivationText)));
            }
        }
        public bool ActivationCodeIsVisible
        {
            get { return _activationCodeIsVisible; }
            set
            {
                _activationCodeIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActivationCodeIsVisible)));
            }
        }
        [JsonProperty("avId")]
        public string AntivirusId
        {
            get { return _antivirusId; }
            set
            {
                _antivirusId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AntivirusId)));
            }
        }
        [JsonProperty("lisCount")]
        public string AntivirusLicenseCount
        {
            get { return _antivirusLicenseCount; }
            set
            {
                _antivirusLicenseCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AntivirusLicenseCount)));
                // Same pattern as ActivationCode: null gives the bare prefix in the label and
                // hides it, and any non-null count shows it.
                AntivirusLicenseCountText = AntivirusLicenseCount ?? "";
                AntivirusLicenseCountIsVisible = AntivirusLicenseCount != null;
            }
        }
        public string AntivirusLicenseCountText
        {
            get { return _antivirusLicenseCountText; }
            set
            {
                _antivirusLicenseCountText = "Кол-во лицензий: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AntivirusLicenseCountText)));
            }
        }
        public bool AntivirusLicenseCountIsVisible
        {
            get { return _antivirusLicenseCountIsVisible; }
            set
            {
                _antivirusLicenseCountIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AntivirusLicenseCountIsVisible)));
            }
        }

        [JsonProperty("forMobile")]
        public string MobileAntivirusDistributive
        {
            get { return _mobileAntivirusDistributive; }
            set
            {
                _mobileAntivirusDistributive = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MobileAntivirusDistributive)));
                // Null hides the mobile label; any non-null value, even an empty one, shows the
                // prefix followed by that value.
                MobileAntivirusText = MobileAntivirusDistributive ?? "";
                MobileAntivirusIsVisible = MobileAntivirusDistributive != null;
            }
        }
        public string MobileAntivirusText
        {
            get { return _mobileAntivirusText; }
            set
            {
                _mobileAntivirusText = "Дистрибутив для мобильного: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MobileAntivirusText)));
            }
        }
        public bool MobileAntivirusIsVisible
        {
            get { return _mobileAntivirusIsVisible; }
            set
            {
                _mobileAntivirusIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MobileAntivirusIsVisible)));
            }
        }
        [JsonProperty("endDate")]
        public string EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EndDate)));
                // Non-null text shows EndText and, through IsEndDateVisible, turns IsCancelEnabled
                // off; null does the reverse.
                EndText = EndDate ?? "";
                IsEndDateVisible = EndDate != null;
            }
        }
        [JsonProperty("startDate")]
        public string StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StartDate)));
                StartText = StartDate ?? "";
                // StartDate drives only its own label and flag; unlike EndDate, it has no effect
                // on IsCancelEnabled.
                IsStartDateVisible = StartDate != null;
            }
        }

        public string EndText
        {
            get { return _endText; }
            set
            {
                // The end date text is appended as received, with no parsing or reformatting.
                _endText = "Услуга будет закрыта " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EndText)));
            }
        }
        public string StartText
        {
            get { return _startText; }
            set
            {
                _startText = "Услуга подключена " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StartText)));
            }
        }
        public bool IsEndDateVisible
        {
            get { return _isEndDateVisible; }
            set
            {
                _isEndDateVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEndDateVisible)));
                // Cancelling is offered only while no end date is shown. Assigning
                // IsEndDateVisible directly also updates it.
                IsCancelEnabled = !IsEndDateVisible;
            }
        }
        public bool IsStartDateVisible
        {
            get { return _isStartDateVisible; }
            set
            {
                _isStartDateVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsStartDateVisible)));
            }
        }
        public bool IsCancelEnabled
        {
            get { return _isCancelEnabled; }
            set
            {
                _isCancelEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCancelEnabled)));
            }
        }

        /// <summary>
        /// Maps the service type code, compared as an exact string, to a category heading. Codes
        /// "1" to "6" each have their own heading; for example, "4" returns "Megogo". Any other
        /// text, including null or " 4", falls to the default heading, because a switch on a null
        /// string goes to default without throwing.
        /// </summary>
        public static string CategoryName(string type)
        {
            switch (type)
            {
                case "1":
                    return "Профили безопасности";
                case "2":
                    return "Антивирусы";
                case "3":
                    return "Услуги ускорения";
                case "4":
                    return "Megogo";
                case "5":
                    return "Статический IP-адрес";
                case "6":
                    return "Услуги мобильной связи";
                default :
                    return "Остальные услуги";
            }
        }

        /// <summary>
        /// Ordered services compare as smaller, so a sort puts them first; services with the same
        /// IsToggled compare as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Compares the other service's flag with this one's. If this service is ordered and
            // the other is not, false.CompareTo(true) gives -1, so this one sorts first. A null
            // argument throws at the member access, and an argument that is not a Service throws
            // at the cast.
            return ((Service)obj).IsToggled.CompareTo(IsToggled);
        }

        [JsonProperty("closable")]
        public bool Closable { get; set; }

        public string AccountId { get; set; }

        [JsonProperty("serviceFullDescription")]
        public string FullDescription
        {
            get { return _fullDescription; }
            set
            {
                // Turns each literal backslash-n pair in the JSON text into the platform newline;
                // null passes through unchanged through the null-conditional call.
                value = value?.Replace("\\n", Environment.NewLine);
                _fullDescription = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FullDescription)));
            }
        }

        [JsonProperty("serviceDescription")]
        public string ShortDescription
        {
            get { return _shortDescription; }
            set
            {
                value = value?.Replace("\\n", Environment.NewLine);
                _shortDescription = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShortDescription)));
                // Only ShortDescription controls the more-info flag; FullDescription is never
                // consulted. An empty short description still counts as present.
                IsMoreInfoVisible = ShortDescription != null;
            }
        }

        public bool IsMoreInfoVisible
        {
            get { return _isMoreInfoVisible; }
            set
            {
                _isMoreInfoVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsMoreInfoVisible)));
            }
        }

        [JsonProperty("status")]
        public bool Status { get; set; }

        [JsonProperty("winDist")]
        public string WindowsDistributive
        {
            get { return _windowsDistributive; }
            set
            {
                // Unlike the earlier fields, the raw value is not kept: the field stores the
                // prefixed text, so it is never null after a set. Visibility must therefore test
                // the incoming value rather than the field. The Mac, Android, iOS and Android
                // configuration setters follow the same rule.
                _windowsDistributive = "Дистрибутив Windows: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(WindowsDistributive)));
                WindowsDistributiveIsVisible = value != null;
            }
        }

        public bool WindowsDistributiveIsVisible
        {
            get { return _windowsDistributiveIsVisible; }
            set
            {
                _windowsDistributiveIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(WindowsDistributiveIsVisible)));
            }
        }

        [JsonProperty("macDist")]
        public string MacDistributive
        {
            get { return _macDistributive; }
            set
            {
                _macDistributive = "Дистрибутив Mac: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MacDistributive)));
                // Tests the incoming value, as the Windows setter does, because the field already
                // holds the prefixed text.
                MacDistributiveIsVisible = value != null;
            }
        }

        public bool MacDistributiveIsVisible
        {
            get { return _macDistributiveIsVisible; }
            set
            {
                _macDistributiveIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MacDistributiveIsVisible)));
            }
        }

        [JsonProperty("androidDist")]
        public string AndroidDistributive
        {
            get { return _androidDistributive; }
            set
            {
                _androidDistributive = "Дистрибутив Android: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AndroidDistributive)));
                AndroidDistributiveIsVisible = value != null;
            }
        }

        public bool AndroidDistributiveIsVisible
        {
            get { return _androidDistributiveIsVisible; }
            set
            {
                _androidDistributiveIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AndroidDistributiveIsVisible)));
            }
        }

        [JsonProperty("iosDist")]
        public string IosDistributive
        {
            get { return _iosDistributive; }
            set
            {
                _iosDistributive = "Дистрибутив Ios: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IosDistributive)));
                IosDistributiveIsVisible = value != null;
            }
        }

        public bool IosDistributiveIsVisible
        {
            get { return _iosDistributiveIsVisible; }
            set
            {
                _iosDistributiveIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IosDistributiveIsVisible)));
            }
        }

        [JsonProperty("AndroidConfDist")]
        public string AndroidConfigDistributive
        {
            get { return _androidConfigDistributive; }
            set
            {
                _androidConfigDistributive = "Дистрибутив android-конфигурации: " + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AndroidConfigDistributive)));
                AndroidConfigDistributiveIsVisible = value != null;
            }
        }

        public bool AndroidConfigDistributiveIsVisible
        {
            get { return _androidConfigDistributiveIsVisible; }
            set
            {
                _androidConfigDistributiveIsVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AndroidConfigDistributiveIsVisible)));
            }
        }

        [JsonProperty("flag")]
        public string MegogoFlag
        {
            get { return _megogoFlag; }
            set
            {
                _megogoFlag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MegogoFlag)));
                // Only the exact string "1" gives a discount of 1; null, "0" or any other text
                // gives 0.
                MegogoDiscount = value == "1" ? 1 : 0;
            }
        }

        /// <summary>
        /// The MegogoFlag setter writes 0 or 1 here, though the public setter accepts any integer.
        /// </summary>
        public int MegogoDiscount
        {
            get { return _megogoDiscount; }
            set
            {
                _megogoDiscount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MegogoDiscount)));
            }
        }
        /// <summary>
        /// Taken straight from JSON with no derived properties; the discount comes from the
        /// separate flag key.
        /// </summary>
        [JsonProperty("isSaleExists")]
        public bool MegogoIsSaleExist
        {
            get { return _megogoIsSaleExist; }
            set
            {
                _megogoIsSaleExist = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MegogoIsSaleExist)));
            }
        }

        [JsonProperty("loginmeg")]
        public string MegogoLogin
        {
            get { return _megogoLogin; }
            set
            {
                _megogoLogin = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MegogoLogin)));
                // Both flags are set to opposite values from one test. A null or empty login asks
                // for registration, and any other login marks the service active.
                MegogoNeedRegister = string.IsNullOrEmpty(MegogoLogin);
                MegogoIsActive = !string.IsNullOrEmpty(MegogoLogin);
            }
        }

        public bool MegogoNeedRegister
        {
            get { return _megogoNeedRegister; }
            set
            {
                _megogoNeedRegister = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MegogoNeedRegister)));
            }
        }

        public bool MegogoIsActive
        {
            get { return _megogoIsActive; }
            set
            {
                _megogoIsActive = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MegogoIsActive)));
            }
        }

        /// <summary>
        /// Raised synchronously inside each setter, so handlers run before the derived properties
        /// further down that setter are updated.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
