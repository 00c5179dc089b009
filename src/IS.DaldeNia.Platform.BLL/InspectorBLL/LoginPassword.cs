/*
 * Carries login, password and licence values, which appear in JSON under the short keys lo, pas
 * and lic; the shown password check reads the login and password.
 */
using Newtonsoft.Json;

namespace IS.DaldeNia.Platform.BLL.InspectorBLL
{
    public class LoginPassword
    {
        /// <summary>
        /// Login
        /// </summary>
        [JsonProperty("lo")]
        public string Login { get; set; }
        /// <summary>
        /// Password
        /// </summary>
        [JsonProperty("pas")]
        public string Password { get; set; }

        /// <summary>
        /// License
        /// </summary>
        [JsonProperty("lic")]
        public string License { get; set; }
    }
}
