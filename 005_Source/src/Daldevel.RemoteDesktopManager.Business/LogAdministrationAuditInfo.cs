using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An administration action (user, role, group, license or repository change) for the audit log.
    /// </summary>
    public class LogAdministrationAuditInfo : LogAuditInfo
    {
        public LogAdministrationAuditInfo(string dataSourceID, ConnectionLogMessage logMessage, string name, string details = null)
        {
            this.DataSourceID = dataSourceID;
            this.Message = ToText(logMessage);
            this.Comment = details;
            this.LogMessage = logMessage;
            this.Name = name;
        }

        public ConnectionLogMessage LogMessage { get; }

        /// <summary>
        /// The name of the object the action was done on.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// "UserModifyPassword" becomes "User modify password".
        /// </summary>
        private static string ToText(ConnectionLogMessage logMessage)
        {
            string name = logMessage.ToString();
            var text = new StringBuilder(name.Length + 8);
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (i > 0 && char.IsUpper(c) && !char.IsUpper(name[i - 1]))
                {
                    text.Append(' ').Append(char.ToLowerInvariant(c));
                }
                else
                {
                    text.Append(c);
                }
            }

            return text.ToString();
        }
    }
}
