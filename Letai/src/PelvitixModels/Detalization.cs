using System.Collections.Generic;

using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels {
    /// <summary>
    /// Class to represent the convert a returned json object into model data
    /// </summary>
    public class Detalization : ApiResponse {
        /// <summary>
        /// Defines how to deserialize a specific JSON object
        /// </summary>
        [JsonProperty("request")]
        public List<DetalizationUnit> DetalizationList {
            // Filled from the "request" key of the reply; if the key is absent, Json.NET leaves
            // this list null, so callers must check before iterating.
            get;
            set;
        }
    }
}
