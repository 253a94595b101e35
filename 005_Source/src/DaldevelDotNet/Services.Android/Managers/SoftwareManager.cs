/*
 * Gathers the distinct software names and software languages recorded on data-entry connections.
 * Each method returns an empty array for a null or empty input, skips connections that are not
 * data entries or whose type name equals string.Empty, ignores null or empty values, and removes
 * exact duplicates.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Collections.Generic;
    using System.Linq;

    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.Utils;

    public static class SoftwareManager
    {
        #region Methods

        public static string[] GetAllSoftwareLanguages(Connection[] connections)
        {
            if (connections.IsNullOrEmpty())
            {
                return ArrayUtils.Empty;
            }

            var catchSoftwareLanguages = new List<string>();

            // A null type name passes this filter, since only equality with string.Empty excludes
            // a connection.
            foreach (var connection in connections.Where(acl => acl.ConnectionType == ConnectionType.DataEntry && acl.ConnectionTypeName != string.Empty))
            {
                if (!string.IsNullOrEmpty(connection.DataEntry.SoftwareLanguage))
                {
                    catchSoftwareLanguages.Add(connection.DataEntry.SoftwareLanguage);
                }
            }

            // Distinct uses the default string comparison, so "English" and "english" are both
            // kept.
            return catchSoftwareLanguages.Distinct().ToArray();
        }

        public static string[] GetAllSoftwareNames(Connection[] connections)
        {
            if (connections.IsNullOrEmpty())
            {
                return ArrayUtils.Empty;
            }

            var catchSoftwareNames = new List<string>();

            // Same filter as for languages, so both lists come from the same set of connections.
            foreach (var connection in connections.Where(acm => acm.ConnectionType == ConnectionType.DataEntry && acm.ConnectionTypeName != string.Empty))
            {
                if (!string.IsNullOrEmpty(connection.DataEntry.Software))
                {
                    catchSoftwareNames.Add(connection.DataEntry.Software);
                }
            }

            return catchSoftwareNames.Distinct().ToArray();
        }

        #endregion
    }
}
