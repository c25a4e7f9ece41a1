/*
 * Describes office locations from the API, keeping coordinates as raw strings that are converted
 * to numbers on each read, plus a response type carrying two office lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Letai.Api;

namespace Letai.PelvitixModels
{
    public class Offices
    {
        [JsonProperty("lat")]
        public string LatitudeSourse { get; set; }
        /// <summary>
        /// Commas become dots before invariant parsing, so "55,75" and "55.75" both read as 55.75,
        /// and the text is parsed again on every access.
        /// </summary>
        public double Latitude { get { return double.Parse(LatitudeSourse.Replace(',', '.'), CultureInfo.InvariantCulture); } }

        [JsonProperty("lng")]
        public string LongitudeSourse { get; set; }
        public double Longitude { get { return double.Parse(LongitudeSourse.Replace(',', '.'), CultureInfo.InvariantCulture); } }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("routine")]
        public string Routine { get; set; }

        [JsonProperty("monfri")]
        public string Weekdays { get; set; }

        [JsonProperty("sat")]
        public string Saturday { get; set; }

        [JsonProperty("sun")]
        public string Sunday { get; set; }
    }

    public class OfficesList : ApiResponse
    {

        /// <summary>
        /// The two lists come from separate JSON keys but share the Offices shape.
        /// </summary>
        [JsonProperty("ttkOffices")]
        public List<Offices> TtkOfficesList { get; set; }

        [JsonProperty("mobileOffices")]
        public List<Offices> MobileOfficesList { get; set; }
    }
}
