using System.Collections.Generic;
using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels {
    /// <summary>
    /// Class to represent the convert a returned json object into model data
    /// </summary>
    public class LoyalityOrdersList : ApiResponse {
        /// <summary>
        /// Defines how to deserialize a specific JSON object
        /// </summary>
        [JsonProperty("request")]
        public List<LoyalityOrderTemplate> Orders {
            // Also read from "request", the same key Detalization uses, so the reply type alone
            // decides whether it holds orders or call records.
            get;
            set;
        }
    }
}
