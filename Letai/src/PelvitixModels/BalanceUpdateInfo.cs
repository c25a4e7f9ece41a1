/*
 * Pairs an account id with its balance, both read from JSON as strings.
 */
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class BalanceUpdateInfo
    {
        [JsonProperty("accountId")]
        public string AccountId { get; set; }

        [JsonProperty("balance")]
        public string Balance { get; set; }
    }
}
