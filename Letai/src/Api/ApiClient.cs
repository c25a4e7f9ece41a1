/*
 * Static async wrappers around a remote HTTP portal: each network method builds a query-string URL
 * from a base host, sends one request (GET everywhere except one POST) and turns the JSON body
 * into a model type with Newtonsoft.Json. The shared state is the static access token. The two
 * authorization methods store it, and most other calls append it to their URL, so one of those two
 * must succeed before account calls can carry a token. Each network method makes and disposes its
 * own HttpClient and catches every exception, returning null. Callers therefore see network
 * errors, non-success statuses, malformed JSON and argument errors all as the same null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Letai.PelvitixModels;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace Letai.Api
{
	public class ApiClient
	{	
		/// <summary>
		/// Base URL for almost every call; the environment variable, when set, replaces the
		/// built-in default for the whole process, since the value is read once when the class is
		/// first used.
		/// </summary>
		private static readonly string Host = Environment.GetEnvironmentVariable("LETAI_PORTAL") ?? "https://lk.operator.example/portal/mobile";
        /// <summary>
        /// Derived from Host, so overriding the portal variable also moves this path; only the
        /// password-restore call uses it.
        /// </summary>
        private static readonly string HostForV3 = Host + "/v3";
		/// <summary>
		/// Separate host used only by the IMSI authorization, with its own environment override and
		/// the same read-once rule as Host.
		/// </summary>
		private static readonly string ImsiHost = Environment.GetEnvironmentVariable("LETAI_IMSI_HOST") ?? "http://203.0.113.10:7003";

		/// <summary>
		/// Session token shared by all methods; written only by the two authorization methods and
		/// read by the rest. While it is null, string concatenation appends it as an empty string,
		/// so requests still go out without a token value.
		/// </summary>
		private static string _accessToken;

		/// <summary>
		/// Percent-escapes a value for a query string and maps null to an empty string, so callers
		/// can pass null without an exception; many parameters elsewhere are concatenated without
		/// this step.
		/// </summary>
		private static string Encode(string value)
		{
			return value == null ? string.Empty : Uri.EscapeDataString(value);
		}

		/// <summary>
		/// Returns null without a request when either argument is exactly empty; a null argument
		/// passes this check and is sent as an empty value through Encode.
		/// </summary>
		public static async Task<ApiAuth> IsAuthorization(string login, string password)
		{
			if( login == string.Empty || password == string.Empty )
			{
				return null;
			}
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+ "/auth?login=" + Encode(login) + "&password=" + Encode(password);
					// GetStringAsync throws on a non-success HTTP status, which the catch below
					// turns into null, so a rejected login and a network failure look the same to
					// the caller.
					ApiAuth apiAuth = JsonConvert.DeserializeObject<ApiAuth>(await client.GetStringAsync(url));

					// A body that deserializes to null (for example an empty response) leaves the
					// previous token untouched.
					if (apiAuth == null) return null;
					// Every later token-bearing call uses this value until another successful
					// authorization replaces it.
					_accessToken = apiAuth.AccessToken; 
					return apiAuth;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches client data for the current token; the widget variant below differs only in the
		/// endpoint it asks.
		/// </summary>
		public static async Task<Client> GetClient()
		{
			try
			{
				using (var client = new HttpClient())
				{ 
					string url = Host+"/newclientinfo?token="+_accessToken;
					 
					return JsonConvert.DeserializeObject<Client>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

        public static async Task<Client> GetClientForWidget()
        {
            try
            {
                using (var client = new HttpClient())
                { 
					
                    string url = Host + "/vidgetInfo?token=" + _accessToken;

                    return JsonConvert.DeserializeObject<Client>(await client.GetStringAsync(url));
                }
            }
            catch
            {
                return null;
            }
        }


		public static async Task<BalanceInfo> GetBalanceInfo(string phone, string accountId, string abonId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/balanceInfo?token=" + _accessToken + "&phone=" + phone + "&accountId=" + accountId + "&abonId=" + abonId;
					// When either account identifier is missing, the request falls back to the
					// phone-only form; for example accountId "A1" with abonId null queries by
					// phone alone and drops "A1".
					if (accountId == null || abonId == null)
					{
						url = Host+"/balanceInfo?token=" + _accessToken + "&phone=" + phone;
					}
					return JsonConvert.DeserializeObject<BalanceInfo>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<List<Service>> GetServicesInfo(string accountId, string contractId, string address)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Only the address is escaped here; the other identifiers are appended as
					// given.
					string url = Host + "/newServices2?token=" + _accessToken + "&accountid=" + accountId + "&abonId=" + contractId + "&address=" + Encode(address);

					ServiceListInfo res = JsonConvert.DeserializeObject<ServiceListInfo>(await client.GetStringAsync(url));
					// Sorting happens only on a successful status; if the body deserialized to
					// null, reading Status throws and the catch returns null.
					if (res.Status)
					{
						res.Sort(); 
					}
					

					// A false status hides whatever collection the server sent and yields null.
					return res.Status ? res.ServiceCollection : null;
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<List<Service>> GetCurrentServices(string accountId, string contractId, string address)
		{
			try
			{
				using (var client = new HttpClient())
				{
                    string url = Host+"/getServiceAbon?token=" + _accessToken + "&accountid=" + accountId + "&abonId=" + contractId + "&address=" + Encode(address);

					ServiceListInfo res = JsonConvert.DeserializeObject<ServiceListInfo>(await client.GetStringAsync(url));
		 
					// Same response type as GetServicesInfo but returns the current-services
					// collection, and without sorting it.
					return res.Status ? res.CurrentServiceCollection : null;
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<Service> GetPromo(string accountId, string address)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/promo?token=" + _accessToken + "&accountid=" + accountId + "&address=" + Encode(address);

					Service res = JsonConvert.DeserializeObject<Service>(await client.GetStringAsync(url));

					// The promo payload itself carries the status flag, so an unsuccessful promo
					// becomes null rather than an empty object.
					return res.Status ? res : null;
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<BlockSim> BlockSim(string abonId, string orderId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/SimCardActionController?token="+_accessToken+"&abonId="+abonId+"&switch=on";
					// A known order id means an unblock request (switch=off with that id as
					// reqId); without one a new block is requested (switch=on). The URL built
					// above is always replaced by one of these two branches.
					if (orderId != null)
					{
						url = Host+"//SimCardActionController?token="+_accessToken+"&abonId="+abonId+"&reqId="+orderId+"&switch=off";
					}
					else
					{
						url = Host+"/SimCardActionController?token="+_accessToken+"&abonId="+abonId+"&switch=on";
					}

					return JsonConvert.DeserializeObject<BlockSim>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Asks for the current block state of the subscriber and returns it in the same model that
		/// BlockSim returns.
		/// </summary>
		public static async Task<BlockSim> CheckBlockedSim(string abonId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/GetSimCardBlockController?token="+_accessToken+"&abonId="+abonId;

					return JsonConvert.DeserializeObject<BlockSim>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<List<Service>> GetRecommendServices(string accountId, string contractId, string address)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/serviceReccom?token="+_accessToken+"&accountid="+accountId+"&abonId="+contractId+"&address="+Encode(address);

					ServiceListInfo res = JsonConvert.DeserializeObject<ServiceListInfo>(await client.GetStringAsync(url));
					// Same sort-then-return rule as GetServicesInfo, so recommended and regular
					// service lists come back in the same order.
					if (res.Status)
					{
						res.Sort();
					}
					return res.Status? res.ServiceCollection:null;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Shares its endpoint with CloseService; the two differ only in switch=on versus
		/// switch=off. The order of their parameters also differs, which callers must match.
		/// </summary>
		public static async Task<ServiceAddInfo> AddService(string contractId, string serviceId, string orderId, string serviceType)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/newAddService?token=" + _accessToken + "&abonId=" + contractId + "&serviceId=" + serviceId + "&switch=on&orderId=" + orderId + "&serviceType=" + serviceType;

					return JsonConvert.DeserializeObject<ServiceAddInfo>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ServiceAddInfo> CloseService(string orderId, string serviceId, string contractId, string serviceType)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/newAddService?token=" + _accessToken + "&abonId=" + contractId + "&serviceId=" + serviceId + "&switch=off&orderId=" + orderId + "&serviceType=" + serviceType;

					return JsonConvert.DeserializeObject<ServiceAddInfo>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Two overloads hit the same endpoint: this one queries by contract, current tariff and
		/// address, the other by account id alone.
		/// </summary>
		public static async Task<TariffList> GetTariffInfoList(string contractId, string tariffId, string address)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/newtariffsForChange?token="+_accessToken+"&abonId="+contractId+"&tariffId="+tariffId+"&address="+Encode(address);

					return JsonConvert.DeserializeObject<TariffList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<TariffList> GetTariffInfoList(string accountId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/newtariffsForChange?token="+_accessToken+"&accountid="+accountId;

					return JsonConvert.DeserializeObject<TariffList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Opens a tariff change with switch=on; the rejected list is appended without escaping, so
		/// it must already be valid in a query string. CloseChangeTariff uses the same endpoint
		/// with switch=off and the order id.
		/// </summary>
		public static async Task<ApiResponse> CreateChangeTariff(string contractId, string contractType, string tariffId, string rejectedList)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/newchangeTariff?token="+_accessToken+"&abonId="+contractId+"&abonType="+contractType+"&tariffId="+tariffId+"&switch=on&rejected="+rejectedList;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Builds one of three registration URLs from the step constant; a null or unmatched
		/// registerType leaves the URL null, the request then fails, and the catch returns null.
		/// </summary>
		public static async Task<ApiResponse> Register(string email, string password, string registerType, string accountLogin, string accountPasssword)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = null;
					if ( registerType != null )
					{
						switch ( registerType )
						{
							case Letai.Helpers.Messages.StepAccount:
								url = Host+"/register?email="+Encode(email)+"&password1="+Encode(password)+"&lcnumber="+Encode(accountLogin)+"&word="+Encode(accountPasssword);
								break;
							case Letai.Helpers.Messages.StepCard:
								url = Host+"/register?email="+Encode(email)+"&password1="+Encode(password)+"&loginspd="+Encode(accountLogin)+"&passspd="+Encode(accountPasssword);
								break;
							case Letai.Helpers.Messages.StepMobile:
								// Keeps the ten characters starting at the first '9'. For "+7
								// 9123456789", IndexOf gives 3 and the substring is "9123456789".
								// With no '9', or fewer than ten characters after it, Substring
								// throws and the method returns null.
								url = Host+"/register?email="+Encode(email)+"&password1="+Encode(password)+"&phonemob="+Encode(accountLogin.Substring( accountLogin.IndexOf( '9' ), 10 ))+"&codemobile=" + Encode(accountPasssword);
								break;
						}
					}

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the raw response body with no deserialization and no token, so it works before
		/// login.
		/// </summary>
		public static async Task<string> GetRegistrarionCode(string mobileNum)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/generateCode?phonemob=" + mobileNum;

					return await client.GetStringAsync(url);
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Requests a confirmation code for an extra notification phone;
		/// AddServiceExtraPhoneNotification then sends that code along with the same phone.
		/// </summary>
		public static async Task<ApiResponse> GetExtraPhoneNotificationCode(string contractId, string mobileNum)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/getCode?token="+_accessToken+"&abonId="+contractId+"&phone="+mobileNum;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> AddServiceExtraPhoneNotification(string contractId, string mobileNum, string phoneCode)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/createNotification?token="+_accessToken+"&abonId="+contractId+"&phone="+mobileNum+"&code="+phoneCode;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> CloseServiceExtraPhoneNotification(string contractId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/closeNotification?token=" + _accessToken + "&abonId=" + contractId;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> CloseChangeTariff(string contractId, string contractType, string requestId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/newchangeTariff?token="+_accessToken+"&abonId="+contractId+"&abonType="+contractType+"&orderId="+requestId+"&switch=off";

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Deserializes into UpdateInfo; callers read refreshed balance data from the result.
		/// </summary>
		public static async Task<UpdateInfo> Update()
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/balance?token="+_accessToken;

					return JsonConvert.DeserializeObject<UpdateInfo>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ClaymentPaymentInfo> GetClaimedPayment(string accountId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/claimedPayment?token="+_accessToken+"&accountId="+accountId;

					return JsonConvert.DeserializeObject<ClaymentPaymentInfo>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The only POST here, with no body; the values travel in the query string. Unlike
		/// GetStringAsync, PostAsync does not throw on an error status, so an error body is still
		/// read and deserialized.
		/// </summary>
		public static async Task<ClaymentPaymentInfo> SetClaimedPayment(string accountId, string payValue)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/claimedPayment?token="+_accessToken+"&accountId="+accountId+"&summ="+payValue;

					var response = await client.PostAsync(url, null);

					return JsonConvert.DeserializeObject<ClaymentPaymentInfo>(await response.Content.ReadAsStringAsync());
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<OfficesList> GetOfficesList()
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Fixed id parameter and no session token, so this list can be fetched without
					// authorization.
					string url = Host+"/salesPoints?id=YOUR_API_KEY";

					return JsonConvert.DeserializeObject<OfficesList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> AddTogetherAccount(string accountId, string contractId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/togetherAccount?token="+_accessToken+"&accountId="+accountId+"&abonId="+contractId+"&switch=on";

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> CloseTogetherAccount(string contractId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/togetherAccount?token="+_accessToken+"&abonId="+contractId+"&switch=off";

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<OffersList> GetOffersList()
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/offers?id=YOUR_API_KEY";

					return JsonConvert.DeserializeObject<OffersList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Takes a complete URI from the caller, adds neither host nor token, and returns the raw
		/// bytes, or null on any failure.
		/// </summary>
		public static async Task<byte[]> DownloadFile(string uri)
		{
			try
			{
				using (var client = new HttpClient())
				{
					return await client.GetByteArrayAsync(uri);
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> TransferMaoney(string contractId, string phone, string summ)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/remittance?token="+_accessToken+"&abonId="+contractId+"&num="+phone+"&summ="+summ;

					return JsonConvert.DeserializeObject<OffersList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Asks the connectivity plugin for current connectivity on each read; it does not probe
		/// the portal hosts.
		/// </summary>
		public static bool IsNetworkAvailable
		{
			get
			{
				return CrossConnectivity.Current.IsConnected;
			}
		}

		public static async Task<ApiAuthImsi> IsAuthorizationImsi()
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Caps this request at 30 seconds instead of the HttpClient default of 100.
					client.Timeout = TimeSpan.FromSeconds(30);
					string url = ImsiHost + "/portal/mobile/auth_imsi";
					ApiAuthImsi apiAuth = JsonConvert.DeserializeObject<ApiAuthImsi>(
						await client.GetStringAsync(url));
					 
					if (apiAuth == null) return null;
					// Replaces any token set by the password login, so the most recent successful
					// authorization wins.
					_accessToken = apiAuth.AccessToken;
					return apiAuth;
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> GetDetalization(string contractId, int typeId, string email, string period, int formatType, bool isMobile, string phone = null, string code = null)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// The bool is lowercased because bool.ToString gives "True"/"False". For
					// typeId 2, formatType 1 and isMobile true, the URL contains
					// "&typeId=2&...&typefile=1&isMobile=true".
					string url = string.Format( "{0}/getDetail?token={1}&abonId={2}&typeId={3}&email={4}&period={5}&typefile={6}&isMobile={7}", Host, _accessToken, contractId, typeId, Encode(email), period, formatType, isMobile.ToString().ToLower() ); 

					// Code and phone are appended only for the mobile case, after the formatted
					// part; when isMobile is false they are not sent even if given.
					if ( isMobile )
					{
						url += "&code="+code+"&phone="+phone; 
					}

					return JsonConvert.DeserializeObject<ApiResponse>( await client.GetStringAsync( url ) );
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> SendDetalizationCode(string phone)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/code?token="+_accessToken+"&phone="+phone;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<Detalization> GetDetalizationHistory(string contractId, int typeId, string email, string period)
		{
			try
			{
				using (var client = new HttpClient())
				{ 
					// Only contract and type id go into this request.
					string url = string.Format( "{0}/GetStatRequestController?token={1}&abonId={2}&typeId={3}", Host, _accessToken, contractId, typeId );

					return JsonConvert.DeserializeObject<Detalization>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> RegisterPushToken(string token, int phoneType)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Registers the device push token under the current session with switch=on;
					// phoneType is sent as its integer value.
					string url = string.Format("{0}/MobileTokenController?token={1}&tokendevice={2}&switch=on&typedevice={3}", Host, _accessToken, token, phoneType);

					return JsonConvert.DeserializeObject<Detalization>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> AddAdvertSubscribtion(string switchValue, string contractId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/AdvertisingMessageController?token="+_accessToken+"&switch="+switchValue+"&abonId="+contractId;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns whatever the last successful authorization stored, or null if none has succeeded
		/// yet.
		/// </summary>
		public static string GetToken()
		{
			try
			{  
				return _accessToken;
			}
			catch
			{
				return null;
			}
		}

		public static async Task<AutoPaymentList> AutoPaymentList(string accountId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/listAutopayment?token="+_accessToken+"&accountId="+accountId;

					return JsonConvert.DeserializeObject<AutoPaymentList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<AutoPaymentTemplate> GetOneAutoPayment(string paymentId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/getAutopayment?token="+_accessToken+"&tempid="+paymentId;

					return JsonConvert.DeserializeObject<AutoPaymentTemplate>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Action 2 sends switch=close and action 3 sends switch=unlock; any other value sends the
		/// full edit parameters built below. A null template throws on the first property read and
		/// yields null.
		/// </summary>
		public static async Task<AutoPaymentTemplate> EditAutoPayment(int action, AutoPaymentTemplate pay)
		{
			try
			{
				string typeParameters=null;   // 1 - редактировать, 2 - закрыть, удалить, 3 - активировать, вернуть 
				// Type 2 sends a threshold and sum; every other type sends a day of payment and
				// sum. For PaymentTypeId 2, Porog 100 and PaymentSum 500 this gives
				// "&porog=100&summa=500".
				if (pay.PaymentTypeId==2){
					typeParameters = string.Format("&porog={0}&summa={1}",pay.Porog,pay.PaymentSum);
				}
				else{
					typeParameters = string.Format("&day_pay={0}&summa={1}",pay.DayOfPayment,pay.PaymentSum);
				}

				string switchStr;
				switchStr=string.Format("switch=edit&accountId={0}&name={1}&prv={2}&type_id={3}&email={4}&date_on={5}",
					Encode(pay.AccountId),Encode(pay.NameOfPayment),pay.WhatPayForId,pay.PaymentTypeId,Encode(pay.Email),pay.DayOfPaymentBeginning)+typeParameters;

				// The close and unlock cases replace the whole edit string, so none of the
				// template fields but Id reach the server for them.
				switch(action){
				case 2:
					switchStr="switch=close";
					break;
				case 3:
					switchStr="switch=unlock";
					break;
				}

				using (var client = new HttpClient())
				{
					// The format string already ends in "&", so switchStr is appended directly as
					// the next parameter.
					string url = string.Format(Host+"/editAutopayment?token={0}&tempid={1}&",_accessToken,pay.Id)+switchStr;
					return JsonConvert.DeserializeObject<AutoPaymentTemplate>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> CreateAutoPaymentFromTemplate(int paymentId, string sum)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// The template id is an int here, unlike the string id taken by
					// GetOneAutoPayment.
					string url = string.Format(Host+"/createPayAutopayment?token={0}&tempid={1}&summa={2}",_accessToken,paymentId,sum);
					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<CameraRecordersList> GetCameraRecodersList()
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/GetVideosourceController?token="+_accessToken;

					return JsonConvert.DeserializeObject<CameraRecordersList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<CameraRecorderItem> GetCameraRecoder(string domen, string source)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Camera and domain values are appended as given, without escaping.
					string url = Host+"/VideosourceStreamController?token="+_accessToken+"&camera="+source+"&domen="+domen;

					return JsonConvert.DeserializeObject<CameraRecorderItem>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> LoyalityRegistration(string email, string mobilePhone)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Only the email is escaped; the phone is appended as given.
					string url = Host+"/LoyRegisterController?token="+_accessToken+"&mobilephone="+mobilePhone+"&email="+Encode(email);

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<LoyalityAccount> LoyalityGetAccount()
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/GetLoyInfoClientController?token="+_accessToken;

					return JsonConvert.DeserializeObject<LoyalityAccount>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<LoyalityOrdersList> LoyalityGetOrders()
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/GetLoyListOrderController?token="+_accessToken;

					return JsonConvert.DeserializeObject<LoyalityOrdersList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<LoyalityProductList> LoyalityProductList()
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/GetLoyPriceController?token="+_accessToken;

					return JsonConvert.DeserializeObject<LoyalityProductList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> LoyalityBuyProduct(int loyid, string productId, string date, string contractCommonId, int office = 0)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Quantity is always 1. A nonzero office selects category=2 and sends the
					// office; zero (the default) selects category=1 and sends the contract id and
					// date instead.
					string url = string.Format(Host+"/LoyCreateOrderController?token={0}&loyid={1}&product={2}&quantity=1",_accessToken,loyid,productId);
					if (office != 0)
					{
						url += string.Format("&office={0}&category=2",office);
					}
					else
					{
						url += "&abonId="+contractCommonId+"&dt="+date+"&category=1";
					}
					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<LoyalityOfficesList> LoyalityGetOffices()
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/GetLoyOfficeController?token="+_accessToken;

					return JsonConvert.DeserializeObject<LoyalityOfficesList>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<News> GetNews()
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/GetMobileMessageController?token="+_accessToken;

					return JsonConvert.DeserializeObject<News>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The status integer goes into the query unchanged; the code does not restrict its values.
		/// </summary>
		public static async Task<ApiResponse> UpdateNews(string messageId, int status)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = string.Format(Host+"/MobileMessageUpdateController?token={0}&messageId={1}&status={2}",_accessToken,messageId,status);

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<TransferNews> TransferNews(string messageId)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/GetMobileMessageIdController?token="+_accessToken+"&messageId="+messageId;

					return JsonConvert.DeserializeObject<TransferNews>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Sends the loyalty id and certificate number with the token; the number is not escaped.
		/// </summary>
		public static async Task<ApiResponse> EnterCertificate(int loyalityId, string certificateNumber)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = string.Format(Host+"/CertificateActivationController?token={0}&loy_id={1}&certificate_number={2}",_accessToken,loyalityId,certificateNumber);

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> MegogoChangePass(string contractId, string password)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// The same password is sent for both password fields, so the caller supplies
					// it once.
					string url = Host + "/changePassMegogo?abonId="+contractId+"&password="+Encode(password)+"&password2="+Encode(password)+"&token="+_accessToken;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> MegogoRegister(string contractId, string action, string email = null, int discount = 0)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url;
					// "regoff" sends no email. Other actions send the escaped email, and a
					// discount of exactly 1 adds flag=1; any other discount value leaves flag out.
					if (action == "regoff")
					{
						url = Host+"/regMegogo?abonId="+contractId+"&servicetype="+action+"&token="+_accessToken;
					}
					else
					{
						url = discount == 1
							? string.Format(
								Host+
								"/regMegogo?abonId={0}&email={1}&servicetype={2}&flag={3}&token={4}",
								contractId, Encode(email), action, discount, _accessToken)
							: Host + "/regMegogo?abonId=" + contractId + "&email=" + Encode(email) + "&servicetype=" + action + "&token=" + _accessToken;
						
					}
					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> SpdSendCode(string contractId, string phone)
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Prefixes the literal "7" to the phone, so the caller passes the number
					// without that prefix. SpdRecover calls the same endpoint and adds the
					// received code.
					string url = Host+"/getCode?token="+_accessToken+"&abonId="+contractId+"&phone=7"+phone;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ApiResponse> SpdRecover(string contractId, string phone, string code)
		{
			try
			{
				using (var client = new HttpClient())
				{
					string url = Host+"/getCode?token="+_accessToken+"&abonId="+contractId+"&phone=7"+phone+"&code="+code;

					return JsonConvert.DeserializeObject<ApiResponse>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}

		public static async Task<ContractCommon> SpdGetExtraPhone()
		{
			try
			{
				using (var client = new HttpClient())
				{
					// Returns the result in the ContractCommon model type.
					string url = Host+"/getPelvitixPhone?token="+_accessToken;

					return JsonConvert.DeserializeObject<ContractCommon>(await client.GetStringAsync(url));
				}
			}
			catch
			{
				return null;
			}
		}


        public static async Task<PasswordRestore> RestorePasswordByEmail(string email)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // Goes to the "/v3" path under Host with type=1 and the escaped email as
                    // login; no session token is sent, so it works before authorization.
                    string url = HostForV3 + "/forgot?type=1&login=" + Encode(email);

                    return JsonConvert.DeserializeObject<PasswordRestore>(await client.GetStringAsync(url));
                }
            }
            catch
            {
                return null;
            }
        }
	}
}
