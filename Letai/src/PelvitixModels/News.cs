using System.Collections.Generic;

using Letai.Api;
using Newtonsoft.Json;

namespace Letai.PelvitixModels {
    /// <summary>
    /// Class to represent the convert a returned json object into model data
    /// </summary>
    public class News : ApiResponse {
        /// <summary>
        /// Defines how to deserialize a specific JSON object
        /// </summary>
        [JsonProperty("message")]
        public List<NewsTemplate> NewsList {
            // Filled from the "message" key; a reply without messages may leave this null.
            get;
            set;
        }
    }
}
