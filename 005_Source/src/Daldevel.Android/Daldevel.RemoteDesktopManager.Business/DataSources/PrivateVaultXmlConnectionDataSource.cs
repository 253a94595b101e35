/*
 * Keeps a user's private connections as XML that is encrypted per user and stored through
 * PrivateConnectionManager, reusing the base class's XML reading and writing. Loading and saving
 * both need SecurityManager.UserInfoID: without it, loading yields no connections and saving
 * fails. HasSessionChanged fetches the current cache ID into LastCacheID, the next LoadData reuses
 * it, records it as ConnectionCacheID and then clears it. Offline mode and session caching
 * settings follow the current ConnectionManager.DataSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class PrivateVaultXmlConnectionDataSource : XmlConnectionDataSource
    {
        private string _lastCacheID;

        public override bool IsCustomOffline { get => true; }

        public override bool IsReadOnly
        {
            // Also read-only while the offline manager reports neither online nor writable
            // offline. The setter changes only the base flag, so setting false can still read back
            // true.
            get => base.IsReadOnly || !OfflineManager.IsOnlineOrWritableOffline;
            set => base.IsReadOnly = value;
        }
        [XmlIgnore]
        public override OfflineMode OfflineMode => ConnectionManager.DataSource.OfflineMode;
        [XmlIgnore]
        public override SessionCachingType SessionCachingType => ConnectionManager.DataSource.SessionCachingType;

        public override bool SupportOfflineMode => ConnectionManager.DataSource.SupportOfflineMode;

        protected string LastCacheID
        {
            get => this._lastCacheID;
            private set => this._lastCacheID = value;
        }

        public override Connection[] GetConnections()
        {
            return this.LoadData();
        }

        /// <summary>
        /// Uses the user ID in lowercase as both key and salt. On a CryptographicException it
        /// retries with the uppercase form. If that also fails, it logs the first exception and
        /// returns an empty string, which is also returned when there is no user ID.
        /// </summary>
        private static string DecryptVaultContent(string content)
        {
            if (!SecurityManager.UserInfoID.HasValue)
                return string.Empty;

            var userInfoId = SecurityManager.UserInfoID.Value;
            try
            {
                var userId = userInfoId.ToString().ToLowerInvariant();
                return EncryptionManager.DecryptWithSalt(content, userId, userId);
            }
            catch (CryptographicException e)
            {
                var userId = userInfoId.ToString().ToUpperInvariant();

                try
                {
                    return EncryptionManager.DecryptWithSalt(content, userId, userId);
                }
                catch
                {
                    LogManager.LogDebug(e);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Serializes the list with WriteXml, then encrypts it using the lowercase user ID as both
        /// key and salt. Returns null when the XML is empty or there is no user ID.
        /// </summary>
        public string GetContent(IEnumerable<Connection> list)
        {
            var c = base.WriteXml(list.ToArray());
            if (string.IsNullOrEmpty(c))
                return null;

            if (!SecurityManager.UserInfoID.HasValue)
                return null;

            var id = SecurityManager.UserInfoID.Value;
            c = EncryptionManager.EncryptWithSalt(c, id.ToString().ToLowerInvariant(), id.ToString().ToLowerInvariant());

            return c;
        }

        /// <summary>
        /// With no user this reports no change. With caching off it always reports a change,
        /// forcing a reload. Otherwise the fetched ID is kept in LastCacheID for LoadData and
        /// compared against the ID of the last load.
        /// </summary>
        public override bool HasSessionChanged()
        {
            if (!SecurityManager.UserInfoID.HasValue)
                return false;

            if (this.SessionCachingType == SessionCachingType.None)
                return true;

            this.LastCacheID = PrivateConnectionManager.GetPrivateConnectionCacheID();
            return this.LastCacheID != this.ConnectionCacheID;
        }

        public override IEnumerable<Connection> LoadConnectionsFromCustomOfflineFile()
        {
            return this.LoadData();
        }

        public override bool? SaveConnectionCustomOffline(Connection connection)
        {
            return this.SaveConnection(connection);
        }

        protected override Connection[] LoadData()
        {
            if (!SecurityManager.UserInfoID.HasValue)
                return new Connection[0];

            // Reusing the ID fetched by HasSessionChanged records the same ID that was just
            // compared.
            var cacheId = LastCacheID;
            if (string.IsNullOrEmpty(cacheId))
                cacheId = PrivateConnectionManager.GetPrivateConnectionCacheID();

            var content = PrivateConnectionManager.LoadConnectionContent(cacheId, false);
            content = DecryptVaultContent(content);

            var connections = this.ReadXml(content);

            this.ConnectionCacheID = cacheId;
            // Clearing it makes a later load without a prior check fetch a fresh ID.
            this.LastCacheID = string.Empty;

            return connections;
        }

        protected override bool SaveData(List<Connection> list)
        {
            // Inside a batch nothing is written, and success is reported.
            if (this.IsInBatch)
                return true;

            if (!SecurityManager.UserInfoID.HasValue)
            {
                LogManager.LogDebug("No user id in secutiry manager", debugLevel: DebugLevel.Critical);
                return false;
            }

            var content = this.GetContent(list);

            if (string.IsNullOrEmpty(content))
                return false;

            PrivateConnectionManager.SaveConnectionContent(content);
            PrivateConnectionManager.Refresh();

            return true;
        }
    }
}
