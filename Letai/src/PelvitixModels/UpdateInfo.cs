using Newtonsoft.Json;
using System.Collections.Generic;
using Letai.Api;

namespace Letai.PelvitixModels
{
    /// <summary>
    /// Property names differ from the JSON keys "status" and "accounts". If "accounts" is absent,
    /// AccountBalanceList stays null.
    /// </summary>
    public class UpdateInfo : ApiResponse
    {
        /// <summary>
        /// Если  пользователь подтвердил состояние баланса
        /// соответствует действительности, тогда status=true, иначе status=false;
        /// </summary>
        [JsonProperty("status")]
        public bool RequestStatus { get; set; }

        /// <summary>
        /// Объект с данными о балансе для обновления
        /// </summary>
        [JsonProperty("accounts")]
        public List<BalanceUpdateInfo> AccountBalanceList { get; set; }
    }
}
