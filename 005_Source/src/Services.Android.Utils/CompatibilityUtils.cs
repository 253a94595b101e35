using System;

namespace Services.Android.Utils
{
    /// <summary>
    /// Values older RDM Servers send in place of the current ones.
    /// </summary>
    public static class CompatibilityUtils
    {
        /// <summary>
        /// Values of the answers of older servers.
        /// </summary>
        public static class CompatibilityResult
        {
            /// <summary>
            /// The vault an older server names, by this name, when the data source settings are those of the default vault.
            /// </summary>
            public static readonly Lazy<string> DefaultEntryName = new Lazy<string>(() => "Default");
        }
    }
}
