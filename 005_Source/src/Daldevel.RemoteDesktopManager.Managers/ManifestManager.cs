using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads the text files embedded in the application ("ManifestManager/AddOnInfos.xml").
    /// </summary>
    public static class ManifestManager
    {
        /// <summary>
        /// Returns the content of the embedded file, null when the application has none of that name.
        /// </summary>
        public static string GetText(string name, Encoding encoding = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var assembly = typeof(ManifestManager).Assembly;
            var resourceSuffix = name.Replace('/', '.').Replace('\\', '.');
            var resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(r => r.Equals(resourceSuffix, StringComparison.OrdinalIgnoreCase) || r.EndsWith("." + resourceSuffix, StringComparison.OrdinalIgnoreCase));
            if (resourceName == null)
            {
                return null;
            }

            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream, encoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
