using System.Collections.Generic;

using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels {
    /// <summary>
    /// Class to represent the convert a returned json object into model data
    /// </summary>
    public class LoyalityProductList : ApiResponse {
        /// <summary>
        /// Defines how to deserialize a specific JSON object
        /// </summary>
        [JsonProperty("product")]
        public List<LoyalityProductItem> ProductList {
            // Filled from the "product" key; null when the key is missing.
            get;
            set;
        }
    }
}
