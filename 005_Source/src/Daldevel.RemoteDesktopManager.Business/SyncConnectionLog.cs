using System;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a synchronization changed, one line a change, to show the user.
    /// </summary>
    public class SyncConnectionLog
    {
        private readonly StringBuilder message = new StringBuilder();

        public string Message => message.ToString();

        public void AddMessage(string line)
        {
            if (message.Length > 0)
            {
                message.Append(Environment.NewLine);
            }

            message.Append(line);
        }
    }
}
