using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace TeamPassManagement
{
    /// <summary>
    /// Reads a TeamPass server through its API (api/index.php), authenticated by an API key.
    /// </summary>
    public static class TeamPassHelper
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// ApiKey
        /// </summary>
        public static string ApiKey { get; set; }

        /// <summary>
        /// Uri of the TeamPass server
        /// </summary>
        public static string Uri { get; set; }

        /// <summary>
        /// Gets the items with the given ID (several IDs are separated by ';').
        /// </summary>
        public static async Task<List<TeamPassItem>> GetItemInformation(string id)
        {
            var url = Uri.TrimEnd('/') + "/api/index.php/read/items/" + System.Uri.EscapeDataString(id) + "?apikey=" + System.Uri.EscapeDataString(ApiKey ?? string.Empty);

            using (var response = await client.GetAsync(url).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return ReadItems(JToken.Parse(content));
            }
        }

        private static List<TeamPassItem> ReadItems(JToken json)
        {
            // The items come as an array, or as an object keyed by item ID.
            var items = new List<TeamPassItem>();
            var values = json is JObject keyed ? (IEnumerable<JToken>)keyed.PropertyValues() : json.Children();
            foreach (var value in values)
            {
                items.Add(value.ToObject<TeamPassItem>());
            }

            return items;
        }
    }
}
