/*
 * API response carrying an integer result code, integer minimum and maximum payments, and a
 * message.
 */
using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
	public class ClaymentPaymentInfo:ApiResponse
	{
		[JsonProperty("procResult")]
		public int Result { get; set; }

		[JsonProperty("minPay")]
		public int MinPay { get; set; }

		[JsonProperty("maxPay")]
		public int MaxPay { get; set; }

		[JsonProperty("message")]
		public string Message { get; set; }
	}
}
