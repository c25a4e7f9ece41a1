/*
 * Maps a password restore result: a success flag, a text payload from "data", and an error
 * message.
 */
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
    public class PasswordRestore
    {
        [JsonProperty("isSuccessful")]
        public bool Success { get; set; }

        [JsonProperty("data")]
        public string Answer { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }
    }
}
