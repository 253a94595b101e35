/*
 * Supplies the MySQL-specific parts of a database connection data source: factories for
 * parameters, data adapters and sub data sources, a connection string tweak, and the statement
 * that saves a connection's encrypted data. The overrides give MySQL implementations to the base
 * DatabaseConnectionDataSource, which otherwise works through IDbCommand and IDataParameter.
 * UpdateConnection asks the security provider to encrypt the connection. It then builds either a
 * short update of the encrypted data or, for advanced data sources, a wider update whose text is
 * rewritten by security and repository support. Finally it substitutes the table prefix and runs
 * the statement inside the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using MySql.Data.MySqlClient;
using Core;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources.MySQL;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class MySQLConnectionDataSource : DatabaseConnectionDataSource
    {
        /// <summary>
        /// Builds a parameter with an explicit MySqlDbType, so the value is not left to type
        /// inference. The second overload also fixes the size.
        /// </summary>
        protected internal IDataParameter CreateParameterTyped(string parameterName, MySqlDbType dbType)
        {
            return new MySqlParameter(parameterName, dbType);
        }

        protected internal IDataParameter CreateParameterTyped(string parameterName, MySqlDbType dbType, int size)
        {
            return new MySqlParameter(parameterName, dbType, size);
        }

        protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
        {
            return new MySQLAttachmentSubDataSource();
        }

        protected override IDbDataAdapter CreateDbDataAdapter(IDbCommand dbCommand)
        {
            // The cast requires the command to be a MySqlCommand; any other IDbCommand throws
            // InvalidCastException here.
            return new MySqlDataAdapter() { SelectCommand = (MySqlCommand)dbCommand };
        }

        protected override HandbookSubDataSource CreateHandbookSubDataSource()
        {
            return new MySQLHandbookSubDataSource();
        }

        protected override InformationSubDataSource CreateInformationSubDataSource()
        {
            return new MySQLInformationSubDataSource();
        }


        protected override LogSubDataSource CreateLogSubDataSource()
        {
            return new MySQLLogSubDataSource();
        }


        protected override IDbDataParameter CreateParameter()
        {
            return new MySqlParameter();
        }


        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new MySQLSecuritySubDataSource();
        }

        protected override StateSubDataSource CreateStateSubDataSource()
        {
            return new MySQLStateSubDataSource();
        }

        protected override TodoSubDataSource CreateTodoSubDataSource()
        {
            return new MySQLTodoSubDataSource();
        }

        /// <summary>
        /// Inject the advanced parameters in the connection string
        /// </summary>
        protected override string InjectAdvancedSettings(string connectionString)
        {
            string result = base.InjectAdvancedSettings(connectionString);

            // MySQL Connector/NET rejects @-prefixed user variables in SQL text unless
            // AllowUserVariables is enabled. The check is a plain substring test, so any existing
            // mention of the key leaves the string unchanged. For example, "Server=x" becomes
            // "Server=x;AllowUserVariables=True;".
            if (!result.Contains("AllowUserVariables"))
                result = StringUtils.EnsureTraillingString(result, ";") + "AllowUserVariables=True;";

            return result;
        }


        protected override void UpdateConnection(Connection connection, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID)
        {
            // Resets the serialization mode to the enum's default value before the provider is
            // asked to encrypt the connection.
            connection.SerializationMode = default(SerializationMode);

            var encryptedData = provider.Encrypt(this, connection);

            // An empty or null encryption result ends the method without any database write.
            if (string.IsNullOrEmpty(encryptedData))
                return;

            //Prepare the command to execute
            string command = "UPDATE {PREFIX}CONNECTION SET ENCRYPTED_DATA = @CONNECTION_ENCRYPTED_DATA WHERE ID = @CONNECTION_ID";

            List<IDbDataParameter> param = new List<IDbDataParameter>();
            param.Add(CreateParameter("@CONNECTION_ENCRYPTED_DATA", encryptedData));
            // Tracks whether @CONNECTION_ID still has to be added. The repository branch adds it
            // itself, and this flag stops it from being added a second time.
            bool addConnectionID = true;

            if (this.IsAdvancedDataSource)
            {
                command = @"
                  UPDATE {PREFIX}MainConnectionTable SET [Group] = @CONNECTION_GROUP, ConnectionType = @CONNECTION_CONNECTION_TYPE, Data = @CONNECTION_ENCRYPTED_DATA, Name = @CONNECTION_NAME, ConnectionSubType = @CONNECTION_CONNECTION_SUB_TYPE, SecurityGroupID = @CONNECTION_SECURITY_GROUP, MetaInformation = @CONNECTION_METADATA, LastModifiedByUser = @CONNECTION_CREATED_BY, LastModifiedByMachine = @CONNECTION_UPDATED_BY, PermissionChanged = COALESCE(@CONNECTION_PERMISSION_CHANGED, PermissionChanged), LastModifiedDate = COALESCE(@CONNECTION_CREATED, UTC_TIMESTAMP()), RepositoryID = COALESCE(@CONNECTION_REPOSITORY_ID, RepositoryID) WHERE ID = @CONNECTION_ID";

                object securityGroup = connection.SecurityGroup;

                // An empty Guid, which includes a missing group, is sent as DBNull so that the
                // column is stored as NULL.
                if (StringUtils.ToGuid(securityGroup) == Guid.Empty)
                    securityGroup = DBNull.Value;

                param.Add(CreateParameter("@CONNECTION_SECURITY_GROUP", securityGroup));
                param.Add(CreateParameter("@CONNECTION_NAME", connection.Name));
                param.Add(CreateParameter("@CONNECTION_CONNECTION_TYPE", connection.ConnectionType));
                param.Add(CreateParameter("@CONNECTION_CONNECTION_SUB_TYPE", connection.ConnectionSubType));
                param.Add(CreateParameter("@CONNECTION_GROUP", connection.Group));
                param.Add(CreateParameter("@CONNECTION_METADATA", RDMOBusinessHelper.GetMetaDataString(connection)));
                param.Add(CreateParameter("@CONNECTION_CREATED", DateTime.UtcNow));
                param.Add(CreateParameter("@CONNECTION_CREATED_BY", DatabaseConnectionDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)));
                param.Add(CreateParameter("@CONNECTION_UPDATED_BY", DatabaseConnectionDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)));
                SetUnsafePasswordParameter(connection, param);

                // Removing "@CONNECTION_PERMISSION_CHANGED, " turns
                // COALESCE(@CONNECTION_PERMISSION_CHANGED, PermissionChanged) into
                // COALESCE(PermissionChanged), which keeps the stored value. Only a connection
                // flagged PermissionChanged on a security provider that supports it gets a fresh
                // Guid written.
                if (this.Security == null)
                {
                    command = command.Replace("@CONNECTION_PERMISSION_CHANGED, ", string.Empty);
                }
                else if (!this.Security.IsPermissionChangedSupported)
                {
                    command = command.Replace("@CONNECTION_PERMISSION_CHANGED, ", string.Empty);
                }
                else if (connection.PermissionChanged)
                {
                    command = command.Replace("@CONNECTION_PERMISSION_CHANGED, ", string.Format("{0}, ", "@CONNECTION_PERMISSION_CHANGED"));
                    param.Add(CreateParameter("@CONNECTION_PERMISSION_CHANGED", GetGuidValue(Guid.NewGuid())));
                }
                else
                {
                    command = command.Replace("@CONNECTION_PERMISSION_CHANGED, ", string.Empty);
                }

                // With repository support, the statement also writes RepositoryID and filters on
                // both the connection ID and the repository ID.
                if (this.Security != null && this.Security.IsRepositorySupported)
                {
                    List<IDbDataParameter> paramCheckExist = new List<IDbDataParameter>();
                    paramCheckExist.Add(CreateParameter("@CONNECTION_REPOSITORY_ID", GetRepositoryID(connection, repositoryID)));
                    paramCheckExist.Add(CreateParameter("@CONNECTION_ID", GetGuidValue(connection.ID)));

                    // When the count query returns null, the update is wrapped in a conditional
                    // insert. That insert creates the row if no row with this ID exists, and
                    // otherwise runs the original update.
                    if (this.ExecuteScalar<object>(string.Format("SELECT COUNT(*) FROM {0}MainConnectionTable WHERE ID = @CONNECTION_ID AND RepositoryID = @CONNECTION_REPOSITORY_ID", SQLTablePrefix), dbTransaction, paramCheckExist.ToArray()) == null)
                    {
                        command = @"
                IF NOT EXISTS (SELECT 1 FROM {PREFIX}CONNECTION WITH (NOLOCK) WHERE ID = @CONNECTION_ID) 
                  INSERT INTO {PREFIX}CONNECTION VALUES (@CONNECTION_ID, @CONNECTION_GROUP, @CONNECTION_CONNECTION_TYPE, @CONNECTION_ENCRYPTED_DATA, @CONNECTION_NAME, @CONNECTION_ENCRYPTED_USERNAME, @CONNECTION_ENCRYPTED_PASSWORD, @CONNECTION_CONNECTION_SUB_TYPE, @CONNECTION_UPDATED_BY, @CONNECTION_SECURITY_HASH, @CONNECTION_PERMISSION_CHANGED, @CONNECTION_CREATED, @CONNECTION_CREATED_BY, @REPOSITORY_ID, @CONNECTION_SECURITY_GROUP) 
                ELSE
                  {COMMAND}".Replace("{COMMAND}", command);
                    }

                    command = command.Replace("@CONNECTION_CREATED, ", string.Format("{0}, ", "@CONNECTION_CREATED"));

                    param.Add(CreateParameter("@CONNECTION_REPOSITORY_ID", GetRepositoryID(connection, repositoryID)));
                    param.Add(CreateParameter("@CONNECTION_ID", GetGuidValue(connection.ID)));
                    addConnectionID = false;
                    param.Add(CreateParameter("@CONNECTION_REPOSITORY_ORIGINAL_ID", ConnectionDefinitionManager.DefaultRepositoryID));
                }
                else
                {
                    // Without repository support, COALESCE(@CONNECTION_CREATED, UTC_TIMESTAMP())
                    // becomes COALESCE(UTC_TIMESTAMP()), so the server's clock sets
                    // LastModifiedDate.
                    command = command.Replace("@CONNECTION_CREATED, ", string.Empty);
                }
            }

            if (addConnectionID)
                param.Add(CreateParameter("@CONNECTION_ID", GetGuidValue(connection.ID)));

            // The prefix is substituted last so that it also reaches the {PREFIX} placeholders in
            // text added by the rewrites above.
            command = command.Replace("{PREFIX}", SQLTablePrefix);

            // Runs on the caller's transaction, so a rollback by the caller also undoes this
            // write.
            this.ExecuteNonQuery(command, dbTransaction, param.ToArray());
        }

        /// <summary>
        /// Returns a fixed string specific to this data source class.
        /// </summary>
        static string GetSimpleXmlSalt()
        {
            return "RDMMySQLConnectionDataSource";
        }
    }
}
