using System;
using System.Collections.Generic;
using System.Linq;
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
        /// <summary>
        /// ApiKey
        /// </summary>
        public static string ApiKey { get; set; }

        /// <summary>
        /// Uri of the TeamPass server
        /// </summary>
        public static string Uri { get; set; }

        /// <summary>
        /// Gets the folders that the given TeamPass user can open.
        /// </summary>
        public static async Task<List<TeamPassFolder>> GetFolders(string login)
        {
            return (await Read("userfolders/" + System.Uri.EscapeDataString(login)).ConfigureAwait(false)).ToObject<List<TeamPassFolder>>();
        }

        /// <summary>
        /// Gets the items with the given ID (several IDs are separated by ';').
        /// </summary>
        public static async Task<List<TeamPassItem>> GetItemInformation(string id)
        {
            return ReadItems(await Read("items/" + string.Join(";", id.Split(';').Select(System.Uri.EscapeDataString))).ConfigureAwait(false));
        }

        // Reads api/index.php/read/...; the API answers a refusal (a wrong key, nothing found) with {"err": message}.
        private static async Task<JToken> Read(string path)
        {
            var url = Uri.TrimEnd('/') + "/api/index.php/read/" + path + "?apikey=" + System.Uri.EscapeDataString(ApiKey ?? string.Empty);

            using (var client = new HttpClient())
            using (var response = await client.GetAsync(url).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                var json = JToken.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                if (json is JObject answer && answer["err"] != null)
                {
                    throw new InvalidOperationException((string)answer["err"]);
                }

                return json;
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
