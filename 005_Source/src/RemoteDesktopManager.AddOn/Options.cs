namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The shared state of the application that add-ons and the entry cache use.
    /// </summary>
    public sealed class Options
    {
        private Options()
        {
        }

        public static Options Instance { get; } = new Options();

        /// <summary>
        /// The entries that hold a reference to credentials kept in memory.
        /// </summary>
        public CredentialReferences Credentials { get; } = new CredentialReferences();
    }
}
