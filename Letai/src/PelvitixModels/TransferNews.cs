/*
 * API response holding four string fields (type, amount, email and account), each deserialized
 * from its JSON key and raising PropertyChanged when assigned.
 */
using System;
using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
	public class TransferNews : ApiResponse, System.ComponentModel.INotifyPropertyChanged
	{
		[JsonProperty("type")]
		public String Type
		{
			get { return _type; }
			set
			{
				_type = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Type"));
			}
		}

		/// <summary>
		/// Kept as a string, so deserialization does no numeric parsing and any text in the JSON is
		/// accepted; callers must parse it before doing arithmetic.
		/// </summary>
		[JsonProperty("amount")]
		public String Amount
		{
			get { return _amount; }
			set
			{
				_amount = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Amount"));
			}
		}

		[JsonProperty("email")]
		public String Email
		{
			get { return _email; }
			set
			{
				_email = value;
				PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Email"));
			}
		}

		[JsonProperty("account")]
		public String Account
		{
			get { return _account; }
			set
			{
				_account = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Account"));
			}
		}

		string _type;
		string _amount;
		string _email;
		string _account;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	}
}
