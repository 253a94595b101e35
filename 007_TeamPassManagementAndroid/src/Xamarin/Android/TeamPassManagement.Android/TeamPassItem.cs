using Newtonsoft.Json;

namespace TeamPassManagement
{
    public class TeamPassItem
    {
        private string login;
        private string password;

        /// <summary>
        /// Login
        /// </summary>
        [JsonProperty("login")]
        public string Login
        {
            get { return login; }
            set { login = value; }
        }

        /// <summary>
        /// Password
        /// </summary>
        [JsonProperty("pw")]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public TeamPassItem()
        {
        }
    }
}
