using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Keeps the most recently used entries of the current data source, newest first, in its MRU file (one entry ID a line).
    /// </summary>
    public static class MRUConnectionManager
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Puts the entry at the top of the list, which keeps at most <c>MRUMaxItem</c> entries.
        /// </summary>
        public static void Add(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            var fileName = FileManager.CurrentMruFileName;
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            lock (_lock)
            {
                var ids = File.Exists(fileName) ? File.ReadAllLines(fileName).Where(l => !string.IsNullOrWhiteSpace(l)).ToList() : new List<string>();
                var id = connection.ID.ToString();
                ids.RemoveAll(i => string.Equals(i, id, StringComparison.OrdinalIgnoreCase));
                ids.Insert(0, id);

                var maxItem = OptionManager.Options.MRUMaxItem;
                if (maxItem > 0 && ids.Count > maxItem)
                {
                    ids.RemoveRange(maxItem, ids.Count - maxItem);
                }

                File.WriteAllLines(fileName, ids);
            }
        }
    }
}
