using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads the keywords (tags) of the entries: words separated by spaces or commas, a quoted text being one keyword.
    /// </summary>
    public static class KeywordsManager
    {
        private static readonly Regex KeywordRegex = new Regex("\"([^\"]*)\"|([^\\s,\"]+)", RegexOptions.Compiled);

        /// <summary>
        /// The keywords of the text (enabled), followed by the keywords the folders of the entries give them (disabled).
        /// </summary>
        /// <param name="keywords">The keywords of the entry.</param>
        /// <param name="connections">The entries whose folders give keywords.</param>
        /// <param name="includeFolders">Adds the keywords of the folders.</param>
        public static SortableBindingList<Keyword> GetKeywords(string keywords, Connection[] connections, bool includeFolders = true)
        {
            var result = new SortableBindingList<Keyword>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var value in Split(keywords))
            {
                if (seen.Add(value))
                {
                    result.Add(new Keyword { Value = value, Enabled = true });
                }
            }

            if (includeFolders && connections != null)
            {
                foreach (var connection in connections)
                {
                    for (var parent = connection?.Parent; parent != null; parent = parent.Parent)
                    {
                        foreach (var value in Split(parent.MetaInformation?.Keywords))
                        {
                            if (seen.Add(value))
                            {
                                result.Add(new Keyword { Value = value, Enabled = false });
                            }
                        }
                    }
                }
            }

            return result;
        }

        private static IEnumerable<string> Split(string keywords)
        {
            if (string.IsNullOrWhiteSpace(keywords))
            {
                yield break;
            }

            foreach (Match match in KeywordRegex.Matches(keywords))
            {
                var value = (match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value).Trim();
                if (value.Length > 0)
                {
                    yield return value;
                }
            }
        }
    }
}
