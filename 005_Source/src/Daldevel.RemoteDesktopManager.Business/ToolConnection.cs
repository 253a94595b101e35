namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a session tool entry (<see cref="ConnectionType.Tool"/>) and the credentials of the tools of a session.
    /// </summary>
    public class ToolConnection
    {
        public SessionToolConnectionType ConnectionType { get; set; }

        public string ConnectionSubType { get; set; }

        /// <summary>Whether the tool is shown in the lists of tools.</summary>
        public bool Visible { get; set; } = true;

        public ApplicationToolConnectionType ApplicationToolConnectionType { get; set; }

        /// <summary>The command the tool runs (a command line, or a command sent over SSH).</summary>
        public string CommandLine { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        public string CredentialConnectionID { get; set; }

        public bool IntelAMTIsSupported { get; set; }

        public string IntelAMTCredentialConnectionID { get; set; }

        public string IntelAMTKVMCredentialConnectionID { get; set; }

        public ToolCredentialsConnection ILOCredentials { get; set; } = new ToolCredentialsConnection();

        public ToolCredentialsConnection SpiceworksCredentials { get; set; } = new ToolCredentialsConnection();
    }
}
