/*
 * Extends the common API response with an added service's order id, activation code and start and
 * end dates.
 */
using Newtonsoft.Json;
using Letai.Api;

namespace Letai.PelvitixModels
{
    public class ServiceAddInfo : ApiResponse
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        /// <summary>
        /// EndDate is read from the JSON "date" key.
        /// </summary>
        [JsonProperty("date")]
        public string EndDate { get; set; }

        [JsonProperty("activationCode")]
        public string ActivationCode { get; set; }

        [JsonProperty("startDate")]
        public string StartDate { get; set; }
    }
}
