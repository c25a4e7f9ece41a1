/*
 * Holds one automatic payment template as exchanged in JSON: the sender and target account ids,
 * what to pay for and when, the threshold, the amount, contact details and status. Every property
 * except FirstPaymentSum keeps its value in a backing field and raises PropertyChanged with its
 * own name on each set, so a form bound to the template updates field by field. Properties with a
 * JsonProperty attribute map to the listed JSON keys. Newtonsoft matches the others by their
 * property names.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class AutoPaymentTemplate : INotifyPropertyChanged
    {
        private int _id;
        private string _nameOfPayment;
        private string _senderAccountId;
        private string _accountId;
        private int _paymentTypeId;
        private string _paymentType;
        private string _whatPayForId;
        private string _dayOfPaymentBeginning;
        private string _dayOfPayment;
        private string _porog;
        private int _paymentSum;
        private string _email;
        private bool _status;
        private string _unlockComment;
        private string _paymentStatus;
        private string _phoneNumber;

        /// <summary>
        /// Id is an int, so the "templateId" value must be convertible to an integer during
        /// deserialization.
        /// </summary>
        [JsonProperty("templateId")]
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Id"));
            }
        }
        [JsonProperty("name")]
        public string NameOfPayment
        {
            get { return _nameOfPayment; }
            set
            {
                _nameOfPayment = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NameOfPayment"));
            }
        }

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft fills it from a key named after the
        /// property itself, not from a short server-side name.
        /// </summary>
        public string SenderAccountId
        {
            get { return _senderAccountId; }
            set
            {
                _senderAccountId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SenderAccountId"));
            }
        }
        [JsonProperty("accountId")]
        public string AccountId
        {
            get { return _accountId; }
            set
            {
                _accountId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AccountId"));
            }
        }

        /// <summary>
        /// Kept apart from PaymentType. This int has no JSON mapping of its own, while the
        /// "type_id" key fills the string PaymentType below.
        /// </summary>
        public int PaymentTypeId
        {
            get { return _paymentTypeId; }
            set
            {
                _paymentTypeId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PaymentTypeId"));
            }
        }
        [JsonProperty("type_id")]
        public string PaymentType
        {
            get { return _paymentType; }
            set
            {
                _paymentType = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PaymentType"));
            }
        }
        [JsonProperty("prv")]
        public string WhatPayForId
        {
            get { return _whatPayForId; }
            set
            {
                _whatPayForId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WhatPayForId"));
            }
        }
        /// <summary>
        /// DayOfPaymentBeginning and DayOfPayment stay strings, so no date parsing happens here;
        /// their format is whatever the JSON carries.
        /// </summary>
        [JsonProperty("date_on")]
        public string DayOfPaymentBeginning
        {
            get { return _dayOfPaymentBeginning; }
            set
            {
                _dayOfPaymentBeginning = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DayOfPaymentBeginning"));
            }
        }
        [JsonProperty("day_pay")]
        public string DayOfPayment
        {
            get { return _dayOfPayment; }
            set
            {
                _dayOfPayment = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DayOfPayment"));
            }
        }
        [JsonProperty("threshold")]
        public string Porog
        {
            get { return _porog; }
            set
            {
                _porog = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Porog"));
            }
        }

        /// <summary>
        /// Plain auto-property. Changes to it raise no PropertyChanged, so views bound to it do not
        /// see updates made after binding.
        /// </summary>
        public string FirstPaymentSum { get; set; }
        /// <summary>
        /// An int, so the amount holds whole numbers only.
        /// </summary>
        [JsonProperty("summa")]
        public int PaymentSum
        {
            get { return _paymentSum; }
            set
            {
                _paymentSum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PaymentSum"));
            }
        }
        [JsonProperty("email")]
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Email"));
            }
        }
        /// <summary>
        /// A bool read from "status". PaymentStatus below holds a separate string from
        /// "status_template".
        /// </summary>
        [JsonProperty("status")]
        public bool Status
        {
            get { return _status; }
            set
            {
                _status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Status"));
            }
        }
        [JsonProperty("comments")]
        public string UnlockComment
        {
            get { return _unlockComment; }
            set
            {
                _unlockComment = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UnlockComment"));
            }
        }
        [JsonProperty("status_template")]
        public string PaymentStatus
        {
            get { return _paymentStatus; }
            set
            {
                _paymentStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PaymentStatus"));
            }
        }
        [JsonProperty("phon")]
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                _phoneNumber = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PhoneNumber"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
