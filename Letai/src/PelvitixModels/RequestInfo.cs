/*
 * Carries a request's id, new tariff name and date as JSON strings, plus a MainColor for display.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Letai.PelvitixModels
{
    public class RequestInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("newTariffName")]
        public string TariffName { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        public Color MainColor { get; set; }
    }
}
