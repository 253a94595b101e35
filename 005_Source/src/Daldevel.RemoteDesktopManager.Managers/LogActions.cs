using System;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What the user can do on an entry of the session log: read it, comment it, close it.
    /// </summary>
    public static class LogActions
    {
        /// <summary>
        /// Asks the user for the comment of the log entry and saves it in the data source.
        /// </summary>
        public static void EditLogEntryComment(ConnectionLogEntity connectionLog)
        {
            if (connectionLog == null)
            {
                return;
            }

            var comment = UIService.ShowTextFieldSheetAlert("Comment", connectionLog.ConnectionName, null, connectionLog.Comment);
            if (comment == null || comment == connectionLog.Comment)
            {
                return;
            }

            connectionLog.Comment = comment;
            try
            {
                DataSourceManager.DataSource?.Log?.UpdateLog(connectionLog);
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
            }
        }

        /// <summary>
        /// Closes a log entry left opened (the session was not closed by the application).
        /// </summary>
        public static void FlagAsClosed(ConnectionLogEntity connectionLog)
        {
            if (connectionLog == null || connectionLog.EndDateTime.HasValue)
            {
                return;
            }

            var info = new LogConnectionClosedInfo(connectionLog.ID.ToString(), DataSourceManager.DataSourceID, connectionLog.RepositoryID?.ToString(), null, "Closed manually", false, default);
            LogManager.LogConnectionClosed(info);
            connectionLog.EndDateTime = info.EndDateTime;
        }

        /// <summary>
        /// Shows the comment given when the session was closed.
        /// </summary>
        public static void ViewLogClosePrompt(ConnectionLogEntity connectionLog)
        {
            if (connectionLog != null)
            {
                UIService.ShowMessage(connectionLog.Comment ?? string.Empty);
            }
        }

        public static void ViewLogEntry(ConnectionLogEntity connectionLog)
        {
            if (connectionLog == null)
            {
                return;
            }

            var text = new StringBuilder();
            text.AppendLine(connectionLog.ConnectionName);
            text.AppendLine(connectionLog.Message);
            text.AppendLine(connectionLog.Username);
            text.AppendLine(connectionLog.MachineName);
            text.AppendLine(connectionLog.StartDateTime?.ToString() ?? string.Empty);
            text.AppendLine(connectionLog.EndDateTime?.ToString() ?? string.Empty);
            UIService.ShowMessage(text.ToString().Trim());
        }

        /// <summary>
        /// Shows the reason the user gave when the session was opened.
        /// </summary>
        public static void ViewLogOpenPrompt(ConnectionLogEntity connectionLog)
        {
            if (connectionLog != null)
            {
                UIService.ShowMessage(connectionLog.Prompt ?? string.Empty);
            }
        }
    }
}
