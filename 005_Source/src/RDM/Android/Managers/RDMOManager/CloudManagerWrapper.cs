/*
 * Loads connection records from a database-backed data source and reads or updates per-user
 * roaming setting rows. Single-row commands start from a SQL template with ${...} placeholders.
 * The Inject* helpers fill those placeholders, leftover ones are blanked or replaced with the
 * table prefix, and only then is the command prepared. Loaded records are decrypted in one batch,
 * logged at full debug level with their credential masked, and filtered into the caller's
 * connection list. Each roaming-setting method opens and disposes its own database connection.
 * Duplicate root detection runs only for group connections.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.Utils;

    /// <summary>
    /// Class for storing and retrieving data from a databse
    /// </summary>
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater {
        /// <summary>
        /// Replace credential value with planholder in debug log
        /// </summary>
        /// <param name="cred">Credential</param>
        private static void ReplaceDebugCredentialValue(DatabaseConnectionInformation cred) {
            // The whole method, including building the log text, is skipped unless full debug
            // logging is enabled.
            if (OptionManager.Options.IsDebugLevel(DebugLevel.Full)) {
                Connection conn = cred.Connection;
                if (conn != null) {
                    string data = cred.Data;
                    // Masking rules: a non-empty Value always logs "<hidden>". An empty Value with
                    // empty Data logs "<empty>". An empty Value with non-empty Data logs that Data
                    // as is.
                    if (string.IsNullOrEmpty(cred.Value)) {
                        if (string.IsNullOrEmpty(data)) {
                            data = "<empty>";
                        }
                    }
                    else {
                        data = "<hidden>"; 
                    }

                    LogManager.LogDebug(string.Format("ConnectionID : {0} - Credential Value : {1}" , cred.ConnectionID, data)
                        , DebugLevel.Full, string.IsNullOrEmpty(cred.Data));
                }  
            }
        }

        /// <summary>
        /// Gets the xml connection
        /// </summary>
        /// <param name="dbConnection">database connection</param>
        /// <param name="connectionId">connection id</param>
        /// <returns>
        /// xml connection
        /// </returns>
        private IDbCommand GetXmlConnectionCommand(IDbConnection dbConnection, Guid connectionId) {
            // A null database connection yields a null command rather than an exception, so
            // callers must check the result.
            if (dbConnection == null) {
                return null;
            }

            IDbCommand cmd = this.CreateDbCommand("SELECT ${SingleSelect} FROM ${tp}MainConnectionTable cn	WHERE cn.ID = ${ConnectionID} ${VaultClause}", dbConnection);
            // The placeholder text is passed by reference so the GUID injection helper can change
            // it along with adding the connection ID parameter.
            string text = "${VaultClause}";
            this.InjectCommonSql(cmd);
            this.InjectGuidSqlParameter(cmd, ref text, connectionId);
            // Placeholders that no helper filled for this query are blanked here so they never
            // reach the database as literal text.
            string query = cmd.CommandText.Replace("${SingleVaultClause}", string.Empty);
            query = query.Replace("${XmlConnectionType}", string.Empty);
            query = query.Replace("${OrderBy}", string.Empty);
            query = query.Replace("${And Deleted = 0}", string.Empty);
            // The prefix is substituted after the injections, so any ${tp} they inserted also gets
            // the table prefix.
            query = query.Replace("${tp}", this.SQLTablePrefix);
            cmd.CommandText = query;
            // The command is prepared only once CommandText is final, because later edits to the
            // text would not be reflected.
            this.PrepareDbCommand(cmd);
            return cmd;
        }
        
        /// <summary>
        /// Gets the single connection.
        /// </summary>
        /// <param name="dbConnection">The database connection.</param>
        /// <param name="retreiveVaultRepository">if set to <c>true</c> [retreive vault repository].</param>
        /// <returns>single connection</returns>
        private IDbCommand GetSingleConnectionCommand(IDbConnection dbConnection, bool retreiveVaultRepository = false) {
            if (dbConnection == null) {
                return null;
            }

            IDbCommand cmd = this.CreateDbCommand("SELECT ${SingleSelect} FROM ${tp}MainConnectionTable cn	WHERE cn.ID = ${ConnectionID} ${VaultClause}", dbConnection);
            string text = "${VaultClause}";
            this.InjectCommonSql(cmd);
            // The same vault flag drives every injection step, so the select list, vault member
            // join and vault clause stay consistent with each other.
            this.InjectRepositorySql(cmd, ref text, retreiveVaultRepository, "${SingleVaultSelect}", false);
            this.InjectVaultMemberSql(cmd, ref text, retreiveVaultRepository);
            string select = "cn.*";
            // The select starts as "cn.*" and is passed by reference so the repository injection
            // can extend the column list for ${SingleVaultMember}.
            this.InjectRepositorySql(cmd, ref select, retreiveVaultRepository, "${SingleVaultMember}", true);
            this.InjectVaultClauseSql(cmd, retreiveVaultRepository);
            // As in the XML command, the prefix is replaced after all injections so that inserted
            // table names are prefixed too.
            cmd.CommandText = cmd.CommandText.Replace("${tp}", this.SQLTablePrefix);
            this.PrepareDbCommand(cmd);
            return cmd;
        }
        
        /// <summary>
        /// Converts the specified data sources.
        /// </summary>
        /// <param name="connectionInformations">The connection informations.</param>
        /// <param name="connections">The connections.</param>
        private void ConvertConnectionInformations(List<DatabaseConnectionInformation> connectionInformations, List<Connection> connections) {
            ISecurityProvider prov;
            // All records are decrypted and deserialized in one call before the loop that reads
            // each record's Connection.
            DatabaseConnectionInformation.DecryptAndDeserializeData(this, connectionInformations);
            // The provider is read once and shared by every record in the batch.
            prov = this.SecurityProvider;
            foreach(DatabaseConnectionInformation c in connectionInformations)
            {
                ReplaceDebugCredentialValue(c);
                c.SecurityProvider = prov;
                // Only allowed records with a non-null Connection are appended. The list is added
                // to, never cleared, so entries the caller already had are kept.
                if (IsConnectionAllowed(c))
                {
                    if (c.Connection != default(Connection))
                    {
                        connections.Add(c.Connection);
                    }
                }
            }
        }
        
        /// <summary>
        /// Updates the user roaming setting.
        /// </summary>
        /// <param name="psid">The psid.</param>
        /// <param name="userRoamingSetting">The user roaming setting.</param>
        private void UpdateUserRoamingSetting(Guid psid, UserRoamingSettingType userRoamingSetting) {
            string query;
            List<IDbDataParameter> parameters;
            using(IDbConnection dbConnection = this.CreateDbConnection())
            {
                this.OpenConnection(dbConnection);
                query = "UPDATE ${tp}UserRoamingSetting SET SettingData = ${SettingData} WHERE SettingGuid = ${PsId} AND SettingName = ${SettingName}";
                parameters = new List<IDbDataParameter>();
                // The target user comes from the caller's psid, unlike UserRoamingSettingExists,
                // which always uses the current user.
                parameters.Add(this.CreateParameter("PsId", this.GetGuidValue(psid, null)));
                // The enum is stored by its integer value, so renumbering UserRoamingSettingType
                // would orphan existing rows.
                parameters.Add(this.CreateParameter("SettingName", (int)userRoamingSetting));
                this.ExecuteNonQuery(query, parameters.ToArray());
            }
        }

        /// <summary>
        /// Checks a group for duplicate roots in its repository.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="repositoryId">The repository id, the current one when not set.</param>
        /// <param name="isNew">if set to <c>true</c> the connection is new.</param>
        private void CheckDuplicateRoots(Connection connection, IDbTransaction transaction, Guid? repositoryId, bool isNew) {
            // Null and non-group connections return silently, so callers can pass any connection
            // without checking its type first.
            if (connection == null) {
                return;
            }

            if (connection.ConnectionType != ConnectionType.Group) {
                return;
            }

            // A given repositoryId is converted with ToString. Without one, the data source's
            // current RepositoryID is checked instead.
            this.DetectDuplicateRoots(connection, transaction, repositoryId.HasValue ? repositoryId.ToString() : base.RepositoryID, isNew);
        }
        
        /// <summary>
        /// Checks whether the current user has the user roaming setting.
        /// </summary>
        /// <param name="userRoamingSetting">The user roaming setting.</param>
        /// <returns><c>true</c> if the setting exists</returns>
        private bool UserRoamingSettingExists(UserRoamingSettingType userRoamingSetting) {
            bool exists;
            List<IDbDataParameter> parameters;
            using(IDbConnection dbConnection = this.CreateDbConnection())
            {
                this.OpenConnection(dbConnection);
                parameters = new List<IDbDataParameter>();
                parameters.Add(this.CreateParameter("PsId", this.GetGuidValue(SecurityManager.UserInfoID, null)));
                parameters.Add(this.CreateParameter("SettingName", (int)userRoamingSetting));
                // Any count above zero counts as existing. For example, a count of 0 gives false,
                // and a count of 1, or 2 for duplicate rows, gives true.
                exists = this.ExecuteScalar("SELECT COUNT(*) FROM ${tp}UserRoamingSetting WHERE SettingGuid = ${PsId} AND SettingName = ${SettingName}", parameters.ToArray()) > 0;
            }

            // The result is returned only after the using block has disposed the database
            // connection.
            return exists;
        }
    }
}
