/*
 * Converts connection and data source settings objects into the entity types sent to the server.
 * The security provider encrypts a connection's content into Data. ID, type, groups, metadata and
 * repository ID are copied beside it as separate fields.
 */
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public static class RDMSBusinessHelper
    {
        public static Entities.ConnectionInfoEntity ToConnectionInfoEntity(BaseConnectionDataSource dataSource, Connection connection, ISecurityProvider securityProvider)
        {
            if (connection == null)
                return null;

            var encryptedData = securityProvider.Encrypt(dataSource, connection);

            return new Entities.ConnectionInfoEntity()
            {
                ID = connection.ID,
                ConnectionType = connection.ConnectionType,
                Data = encryptedData,
                GroupMain = connection.GroupMain,
                MetaData = connection.ToMetaDataEntity(),
                SecurityGroup = connection.SecurityGroup,
                RepositoryID = connection.RepositoryID.ToGuidNullable()
            };
        }

        public static Entities.ConnectionInfoEntity[] ToConnectionInfos(BaseConnectionDataSource dataSource, Connection[] connections, ISecurityProvider securityProvider)
        {
            // A null connection in the array becomes a null entry at the same position, because
            // ToConnectionInfoEntity returns null for it.
            return connections.Select(c => ToConnectionInfoEntity(dataSource, c, securityProvider)).ToArray();
        }

        public static Entities.DataSourceSettingsEntity ToDataSourceSettingsEntity(DataSourceSettings dataSourceSettings)
        {
            var result = new Entities.DataSourceSettingsEntity();

            // A null settings object gives an empty entity rather than null.
            if (dataSourceSettings == null)
                return result;

            result.AllowOfflineMode = dataSourceSettings.AllowOfflineMode;
            result.OfflineModeExpiration = dataSourceSettings.OfflineModeExpiration;
            // Settings holds the whole object serialized to a string, and the fields set around it
            // repeat some of those values as separate properties.
            result.Settings = SerializationManager.SaveObjectToString(dataSourceSettings);
            result.ConnectionCacheID = dataSourceSettings.ConnectionCacheID;
            result.IntelligentCacheID = dataSourceSettings.IntelligentCacheID;

            return result;
        }
    }
}
