using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry as read from a data source: its stored (encrypted) value and, once decrypted, its data and connection.
    /// </summary>
    public class DatabaseConnectionInformation : IDisposable
    {
        public int AttachmentCount { get; set; }

        public int AttachmentPrivateCount { get; set; }

        public Connection Connection { get; set; }

        public Guid ConnectionID { get; set; }

        /// <summary>
        /// The decrypted value (connection XML); null until decrypted or when there was nothing to decrypt.
        /// </summary>
        public string Data { get; set; }

        public int HandbookCount { get; set; }

        /// <summary>
        /// The source object the information was made from, for the caller.
        /// </summary>
        public object Object { get; set; }

        public string RepositoryID { get; set; }

        /// <summary>
        /// The security group as read: a Guid from a database, a string from a server.
        /// </summary>
        public object SecurityGroup { get; set; }

        public ISecurityProvider SecurityProvider { get; set; }

        public int TodoOpenCount { get; set; }

        /// <summary>
        /// The value as stored (encrypted).
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Decrypts each value with its security provider (or the current one) and deserializes the connection.
        /// An entry that can't be read is logged and left without connection.
        /// </summary>
        /// <returns>The connections that were read.</returns>
        public static Connection[] DecryptAndDeserializeData(BaseConnectionDataSource dataSource, List<DatabaseConnectionInformation> informations)
        {
            var connections = new List<Connection>();
            if (informations == null)
            {
                return connections.ToArray();
            }

            foreach (DatabaseConnectionInformation information in informations)
            {
                if (information == null || string.IsNullOrEmpty(information.Value))
                {
                    continue;
                }

                try
                {
                    ISecurityProvider provider = information.SecurityProvider ?? SecurityProviderManager.Provider;
                    information.Data = provider.Decrypt(dataSource, information.ConnectionID, information.Value);
                    if (string.IsNullOrEmpty(information.Data))
                    {
                        continue;
                    }

                    information.Connection = SerializationManager.LoadObjectFromString<Connection>(information.Data);
                    if (information.Connection != null)
                    {
                        connections.Add(information.Connection);
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogSilentError(e);
                }
            }

            return connections.ToArray();
        }

        public void Dispose()
        {
            this.Value = null;
            this.Data = null;
            this.Connection = null;
            this.Object = null;
            this.SecurityProvider = null;
        }
    }
}
