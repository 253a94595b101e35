namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An action run before connecting, after connecting or after disconnecting a <see cref="Connection"/>.
    /// </summary>
    public class ConnectionEventInfo
    {
        public ConnectionEventType EventType { get; set; }

        public string CommandLine { get; set; }

        public string ScriptFileName { get; set; }

        public bool UseDefaultWorkingDirectory { get; set; }

        public bool WaitForExit { get; set; }

        public int Timeout { get; set; }

        /// <summary>
        /// The pause, in seconds, after the command.
        /// </summary>
        public int Pause { get; set; }

        public string MacroScriptConnectionID { get; set; }

        public string PromptMessage { get; set; }

        public string CopyToClipboard { get; set; }

        public ConnectionEventInfo Clone()
        {
            return (ConnectionEventInfo)MemberwiseClone();
        }
    }
}
