namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The events of a <see cref="Connection"/>: what runs before and after it opens and after it closes.
    /// </summary>
    public class ConnectionEvents
    {
        public ConnectionEventInfo BeforeConnectEvent { get; set; } = new ConnectionEventInfo();

        public ConnectionEventInfo AfterConnectEvent { get; set; } = new ConnectionEventInfo();

        public ConnectionEventInfo AfterDisconnectEvent { get; set; } = new ConnectionEventInfo();

        public string BeforeConnectionPromptMessage { get; set; }

        public bool BeforeConnectionPromptMessageLate { get; set; }

        public BeforeConnectionPowerOnMode BeforeConnectionPowerOnMode { get; set; }

        public int BeforeConnectionWOLRetryCount { get; set; }

        public int BeforeConnectionWOLPortScanTimeout { get; set; }

        public AfterConnectionMacroMode AfterConnectionMode { get; set; }

        public bool AfterConnectionTypingMacroEnabled { get; set; }

        public string AfterConnectionTypingMacro { get; set; }

        public string AfterConnectionTypingMacroID { get; set; }

        /// <summary>
        /// The delay, in seconds, before the typing macro runs.
        /// </summary>
        public int AfterConnectionTypingMacroInitialDelay { get; set; }

        public bool? OpenCommentPrompt { get; set; }

        public bool CloseCommentPrompt { get; set; }

        public bool WarnIfAlreadyOpened { get; set; }

        public ConnectionEventInfo GetAfterConnectEvent()
        {
            return AfterConnectEvent ?? (AfterConnectEvent = new ConnectionEventInfo());
        }

        public ConnectionEventInfo GetAfterDisconnectEvent()
        {
            return AfterDisconnectEvent ?? (AfterDisconnectEvent = new ConnectionEventInfo());
        }

        /// <param name="copy">True to get a copy that can be changed without changing the entry.</param>
        public ConnectionEventInfo GetBeforeConnectEvent(bool copy)
        {
            var eventInfo = BeforeConnectEvent ?? (BeforeConnectEvent = new ConnectionEventInfo());
            return copy ? eventInfo.Clone() : eventInfo;
        }
    }
}
