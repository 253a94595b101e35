using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry for the server log (server events, not tied to an entry).
    /// </summary>
    public class LogServerInfo
    {
        public LogServerInfo(string title, string message, LogMessageCategory messageCategory, LogMessageType messageType, Guid contextID)
        {
            this.Title = title;
            this.Message = message;
            this.MessageCategory = messageCategory;
            this.MessageType = messageType;
            this.ContextID = contextID;
        }

        public Guid ContextID { get; }

        public string Message { get; }

        public LogMessageCategory MessageCategory { get; }

        public LogMessageType MessageType { get; }

        public string Title { get; }
    }
}
