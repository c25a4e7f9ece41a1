using Newtonsoft.Json;

namespace Letai.Api
{
    public class ApiAuth : ApiResponse
    {
        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        /// <value>The access token.</value>
        [JsonProperty("token")]
        public string AccessToken { get; set; }
    }

    /// <summary>
    /// Auth response that also carries the phone number from the "phone" JSON key; if that key is
    /// absent, CurrentPhone stays null.
    /// </summary>
    public class ApiAuthImsi : ApiAuth
    {
        [JsonProperty("phone")]
        public string CurrentPhone { get; set; }
    }
}
