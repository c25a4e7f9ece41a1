using System.Collections.Generic;

using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels {
    /// <summary>
    /// Class to represent the convert a returned json object into model data
    /// </summary>
    public class LoyalityOfficesList : ApiResponse {
        /// <summary>
        /// Defines how to deserialize a specific JSON object
        /// </summary>
        [JsonProperty("office")]
        public List<LoyalityOfficeItem> Offices {
            // Filled from the "office" key; a reply without it leaves the list null rather than
            // empty. The public setter lets Json.NET assign it.
            get;
            set;
        }
    }
}
