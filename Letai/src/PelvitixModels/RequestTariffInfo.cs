/*
 * Pairs an identifier from the "abonidstr" key with a types string, both kept as raw text.
 */
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class RequestTariffInfo
    {
        [JsonProperty("abonidstr")]
        public string Id { get; set; }

        [JsonProperty("types")]
        public string Types { get; set; }
    }
}
