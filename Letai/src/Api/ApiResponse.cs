/*
 * Holds the "status" and "error" fields that Newtonsoft.Json reads from a JSON reply, plus
 * ErrorText, a display form of the error.
 */
using System;
using Newtonsoft.Json;

namespace Letai.Api
{
    public class ApiResponse
    {
        [JsonProperty("status")]
        public Boolean Status { get; set; }

        [JsonProperty("error")]
        public String Error { get; set; }

        public String ErrorText
        {
            get
            {
                // A null Error gives an empty string, so ErrorText never returns null.
                if (this.Error == null)
                {
                    return "";
                }
                // Both markers are required. For example, "ORA-20001: <*-Bad login-*>" yields "Bad
                // login", and if there is no "-*>", everything after "<*-" is kept.
                if (this.Error.Contains("ORA-") && this.Error.Contains("<*-"))
                {
                    // Keeps only the text between the first "<*-" and the following "-*>".
                    return this.Error.Split(new[] { "<*-" }, StringSplitOptions.None)[1].Split(new[] { "-*>" }, StringSplitOptions.None)[0];
                }
                else
                {
                    return this.Error;
                }
            }
        }
    }
}
