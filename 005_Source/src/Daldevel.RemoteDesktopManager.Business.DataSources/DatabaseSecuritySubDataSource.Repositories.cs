using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The vaults (repositories) kept in the database, and the user the security is read for.
    /// </summary>
    public partial class DatabaseSecuritySubDataSource
    {
        /// <summary>
        /// The ID of the user logged in the data source.
        /// </summary>
        private Guid? UserID => SecurityManager.UserInfoID;

        /// <summary>
        /// The vaults of the database, by name; only the vault of the ID when one is given.
        /// </summary>
        private RepositoryEntity[] LoadRepositories(string repositoryID)
        {
            string sql = string.Format("SELECT ID, Name, Description, Image, ImageName, IsAllowedOffline, CreationDate, ModifiedDate, ModifiedLoggedUserName, ModifiedUserName FROM {0}ConnectionRepository", Database.SQLTablePrefix);
            var parameters = new List<IDbDataParameter>();
            if (!string.IsNullOrEmpty(repositoryID))
            {
                sql += " WHERE ID = @Id";
                parameters.Add(Database.CreateParameter("@Id", Database.GetGuidValue(repositoryID)));
            }

            var repositories = new List<RepositoryEntity>();
            using (IDbConnection dbConnection = Database.CreateDbConnection())
            {
                Database.OpenConnection(dbConnection);
                using (IDataReader reader = Database.ExecuteReader(sql + " ORDER BY Name", dbConnection, parameters.ToArray()))
                {
                    while (reader.Read())
                    {
                        repositories.Add(RepositoryEntity.FromDataReader(reader));
                    }
                }
            }

            return repositories.ToArray();
        }
    }
}
