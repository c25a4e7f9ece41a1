/*
 * Holds one speed-test result and maps each property to the field name the results service
 * receives, using Newtonsoft.Json attributes. Measurement fields carry DefaultValue(-1) to match
 * the -1 "not measured" value StartTest assigns. The attribute affects output only under a
 * DefaultValueHandling setting, so a plain SerializeObject still writes these fields.
 */
using Newtonsoft.Json;
using System.ComponentModel;


namespace Letai.Droid.DroidModels {
    public class SpeedInfoModel {

        [JsonProperty("login")]
        public string Login { get; set; }

        /// <summary>
        /// Latency in milliseconds from the ping reply's round-trip time.
        /// </summary>
        [DefaultValue(-1)]
        [JsonProperty("ping")]
        public long Ping { get; set; }

        /// <summary>
        /// Rates are in megabits per second, rounded to two decimals.
        /// </summary>
        [DefaultValue(-1)]
        [JsonProperty("downloadHttp")]
        public double DownloadHttp { get; set; }

        [DefaultValue(-1)]
        [JsonProperty("downloadFttp")]
        public double DownloadFttp { get; set; }

        [DefaultValue(-1)]
        [JsonProperty("uploadFtp")]
        public double UploadFtp { get; set; }

        [JsonProperty("isImsi")]
        public int IsImsi { get; set; }

        [JsonProperty("enbId")]
        public string EnbId { get; set; }

        [JsonProperty("cellId")]
        public string CellId { get; set; }

        [JsonProperty("cid")]
        public string Cid { get; set; }

        [JsonProperty("lac")]
        public string Lac { get; set; }
        
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        /// <summary>
        /// Exception message from the last stage that failed as a whole; null when none did.
        /// </summary>
        [JsonProperty("error")]
        public string ErrorMessage { get; set; }
    }
}
