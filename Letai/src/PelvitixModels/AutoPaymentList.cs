/*
 * API response holding auto-payment templates from the JSON "template" array, plus a sender
 * account id.
 */
using System.Collections.Generic;
using Letai.Api;
using Letai.Helpers;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
	public class AutoPaymentList : ApiResponse
	{
		[JsonProperty("template")]
		public List<AutoPaymentTemplate> Payments { get; set; }

		public string SenderAccountId { get; set; }
	}
}
