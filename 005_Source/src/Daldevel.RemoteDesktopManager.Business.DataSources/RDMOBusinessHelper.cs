using System;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Conversions of the entities of the application to what the online (RDMO) service and the databases keep.
    /// </summary>
    public static class RDMOBusinessHelper
    {
        /// <summary>
        /// The meta information of the entry as it is kept beside it (XML).
        /// </summary>
        public static string GetMetaDataString(Connection connection)
        {
            return connection?.MetaInformation == null ? null : SerializationManager.SaveObjectToString(connection.MetaInformation);
        }

        /// <summary>
        /// A connection log entry as the online service keeps it.
        /// </summary>
        public static LogEntryEntity ToLogEntryEntity(ConnectionLogEntity connectionLog)
        {
            if (connectionLog == null)
            {
                return null;
            }

            return new LogEntryEntity
            {
                ID = connectionLog.ID,
                CloseMode = connectionLog.CloseMode,
                Comment = connectionLog.Comment,
                ConnectionID = connectionLog.ConnectionID ?? Guid.Empty,
                ConnectionName = connectionLog.ConnectionName,
                ConnectionTypeName = connectionLog.ConnectionTypeName,
                EndDateTime = connectionLog.EndDateTime,
                GroupName = connectionLog.GroupName,
                HostName = connectionLog.HostName,
                IsEmbedded = connectionLog.IsEmbedded,
                MachineName = connectionLog.MachineName,
                Message = connectionLog.Message,
                MessageType = (ConnectionLogMessage)connectionLog.MessageType,
                OpenMode = connectionLog.OpenMode,
                Prompt = connectionLog.ClosePrompt ?? connectionLog.Prompt,
                SecurityGroup = connectionLog.SecurityGroup,
                StartDateTime = connectionLog.StartDateTime ?? DateTime.MinValue,
                SupportClose = connectionLog.SupportClose,
                TicketNumber = connectionLog.TicketNumber,
                UserName = connectionLog.LoggedUserName ?? connectionLog.Username
            };
        }

        /// <summary>
        /// A group of users as the online service saves it: its XML.
        /// </summary>
        public static string ToRDMGroupInfo(GroupInfoEntity groupInfo)
        {
            return groupInfo?.ToXml();
        }
    }
}
