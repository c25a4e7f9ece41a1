/*
 * API response with the client's "fio" name and account list; WidgetSettingPage walks these
 * accounts by type.
 */
using System.Collections.Generic;
using Letai.Api;
using Letai.Helpers;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class Client:ApiResponse
    {
        [JsonProperty("fio")]
        public string Name { get; set; }
        [JsonProperty("accounts")]
        public List<Account>  AccountsList { get; set; } 
    }
}
