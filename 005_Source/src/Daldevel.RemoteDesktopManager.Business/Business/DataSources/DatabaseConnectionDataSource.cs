/*
 * Supplies the SQL-side helpers of a database-backed connection data source. They read the root
 * connection for a given connection string, and they read the highest session version while
 * checking it against the global repository's version. They also work out which repository GUID a
 * row belongs to, merge user-supplied advanced parameters into a connection string, and rewrite a
 * command's {filter} placeholder into a repository filter with matching parameters. The helpers
 * share the data source's RepositoryID, Security and AdvancedParameters. InjectRepositorySql must
 * run on a command whose text is already set and before that command is executed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataTypes;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Properties;


namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {

        #region Methods

        /// <summary>
        /// Opens its own connection from the supplied string rather than the configured one. It
        /// reads the root rows into DatabaseConnectionInformation records and turns them into
        /// Connection objects. Only the first resulting Connection is returned, or null when none
        /// is produced.
        /// </summary>
        protected Connection GetInitialConnectionRoot(string connectionString)
        {
            using (var profilerLog = DebugStopwatchManager.Create($"{nameof(DatabaseConnectionDataSource)}::{nameof(GetInitialConnectionRoot)}"))
            {
                var lstDBConnInfo = new List<DatabaseConnectionInformation>();

                using (IDbConnection dbConnection = CreateDbConnection(connectionString))
                {
                    // When no connection can be created, the list stays empty, so the method ends
                    // up returning null.
                    if (dbConnection != null)
                    {
                        using (IDbCommand dbCommand = CreateDbCommand(SQlStatementNew.GetConnectionRoot, dbConnection))
                        {
                            PrepareDbCommand(dbCommand);
                            // The collation placeholder is stripped after PrepareDbCommand. This
                            // query therefore runs with no collation clause, and the placeholder
                            // text never reaches the server.
                            dbCommand.CommandText = dbCommand.CommandText.Replace("{insensitivebinarycollate}", String.Empty);

                            OpenConnection(dbConnection);

                            using (var profiler = DebugStopwatchManager.Create(FormatLogSQL(dbCommand.CommandText)))
                            {
                                using (IDataReader dataReader = dbCommand.ExecuteReader())
                                {
                                    ReadConnectionRootAndInsert(dataReader, lstDBConnInfo);
                                }
                            }
                        }
                    }
                }

                List<Connection> lstPossibleConnRoot = new List<Connection>();

                // Entries come out with forced GUIDs. Any extra candidates beyond the first are
                // discarded below.
                TryCreateFavoriteEntriesWithForcedGuid(lstDBConnInfo, lstPossibleConnRoot);

                if (lstPossibleConnRoot.Count > 0)
                {
                    return lstPossibleConnRoot[0];
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// Returns the session version of the current repository as a byte array. It throws
        /// DisconnectConnectionException when the global version column compares lower than it. It
        /// falls back to MinVersion when there is no row or the value is null.
        /// </summary>
        protected virtual  byte[] GetMaxSessionVersion()
        {
            IDbDataParameter[] sqlparams = new IDbDataParameter[3];
            // When RepositoryID is not set, GetGuidValue falls back to the default repository
            // GUID.
            sqlparams[0] = CreateParameter("@REPOSITORYID", GetGuidValue(RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID));
            sqlparams[1] = CreateParameter("@DEFAULTREPOSITORYID", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID, null));
            sqlparams[2] = CreateParameter("@GLOBALREPOSITORYID", GetGuidValue(RepositoryManager.GlobalRepositoryID, null));

            using (IDbConnection dbConnection = CreateDbConnection())
            {
                OpenConnection(dbConnection);

                IDataReader dataReader = ExecuteReader(this.SQLMaxVersion, dbConnection, sqlparams);
                // Only the first row is examined, because every path inside the loop returns or
                // throws.
                while (dataReader.Read())
                {
                    byte[] result = ConvertVersionToBytes(dataReader[0]);
                    byte[] globalResult = ConvertVersionToBytes(dataReader[1]);

                    var final = result;

                    if (final == null) return BaseConnectionDataSource.MinVersion;

                    // For example, if column 1 holds a global version below the repository
                    // version, the data is treated as inconsistent. The message offers a fix only
                    // when SupportResetConnectionHistorySQL is true.
                    if (ByteArrayComparer.CompareArray(globalResult, final) < 0)
                    {
                        throw new DisconnectConnectionException(this.SupportResetConnectionHistorySQL ? MsgResources.YourUnderlyingDatabaseHasInconsistencyIssuesFixIT : MsgResources.YourUnderlyingDatabaseHasInconsistencyIssues, this);
                    }

                    return final;
                }
            }

            return BaseConnectionDataSource.MinVersion;
        }

        /// <summary>
        /// Precedence: templates always map to the global repository, then an explicit
        /// repositoryID, then the data source's own RepositoryID with the default repository as
        /// fallback.
        /// </summary>
        protected object GetRepositoryID(Connection connection, Guid? repositoryID)
        {
            if (connection.IsTemplate)
            {
                return GetGuidValue(RepositoryManager.GlobalRepositoryID, null);
            }

            if (repositoryID != null)
            {
                return GetGuidValue(repositoryID, null);
            }
            
            return GetGuidValue(RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID);
        }

        /// <summary>
        /// Rebuilds the connection string as key/value pairs and appends AdvancedParameters entries
        /// whose key is not already present, so keys from the connection string win. For example,
        /// "Server=a;Timeout=5" with advanced "Timeout=30;Encrypt=true" keeps Timeout=5 and adds
        /// Encrypt=true at the end, with a trailing ";".
        /// </summary>
        protected virtual string InjectAdvancedSettings(string connectionString)
        {
            connectionString = StringUtils.EnsureTraillingString(connectionString, ";");

            // Reformat
            var split = SplitConnectionString(connectionString);
            // Pieces without "=" are dropped. Each remaining piece keeps the text before the first
            // "=" as key and the text up to the next "=" as value.
            List<Pair<string, string>> extracted = split.Where(x => x.Contains("="))
                                                        .Select(x =>
                                                        {
                                                            var y = x.Split('=');
                                                            return new Pair<string, string>(y[0], y[1]);
                                                        })
                                                        .Where(x => x.First != null)
                                                        .ToList();

            var result = extracted.Where(x => x.First.Length > 0).ToList();

            extracted.ForEach(x => x.First = x.First.Trim());

            var advancedSettings = (AdvancedParameters ?? string.Empty).Split(new []{";"}, StringSplitOptions.RemoveEmptyEntries)
                                                       .Select(x => x.Trim()).ToArray();

            if (!ArrayUtils.IsNullOrEmpty(advancedSettings))
            {
                advancedSettings.Select(x =>
                {
                    var y = x.Split('=');
                    return new Pair<string, string>(y[0], y[1]);
                })
                .Where(x => x.First != null)
                .Where(x => x.First.Length > 0)
                .ToList()
                .ForEach(x =>
                {
                    // Duplicate detection uses ordinal, case-sensitive string equality, so
                    // "timeout" and "Timeout" are treated as different keys.
                    if (!result.Any(y => y.First == x.First))
                    {
                        result.Add(x);
                    }
                });

                // Aggregate has no seed, so at least one pair must survive the filtering or it
                // throws InvalidOperationException.
                return StringUtils.EnsureTraillingString(result
                .Select(x => $"{x.First}{ConstantHelpers.Database.EQUAL}{x.Second}")
                .Aggregate((current, next) => $"{current}{ConstantHelpers.Database.DELIMITER}{next}"), ";");
            }
            else
            {
                return StringUtils.EnsureTraillingString(result.Select(x => $"{x.First}{ConstantHelpers.Database.EQUAL}{x.Second}").Aggregate((current, next) => $"{current}{ConstantHelpers.Database.DELIMITER}{next}"), ";");
            }
        }

        /// <summary>
        /// Replaces the {filter} placeholder in the command text and adds the repository parameters
        /// the filter needs. filterPrefix is passed by ref so the caller learns how to join any
        /// later condition.
        /// </summary>
        protected virtual void InjectRepositorySql(IDbCommand dbCommand, ref string filterPrefix, bool allEntries = false, string tableAlias = "c", bool includeMovedToOtherRepo = false)
        {
            if (dbCommand == null)
            {
                return;
            }

            // For non-advanced sources the command is left untouched, including its {filter}
            // placeholder.
            if (!this.IsAdvancedDataSource)
            {
                return;
            }

            var security = Security;

            if (security == null || security.IsRepositorySupported == false || allEntries)
            {
                // Security off, repositories unsupported or allEntries requested: the placeholder
                // is removed so the query is unfiltered, and filterPrefix keeps its value.
                dbCommand.CommandText = dbCommand.CommandText.Replace("{filter}", string.Empty); 
                return;
            }


            string repositoryFilter = string.Empty;
            if (includeMovedToOtherRepo)
            {
                // Excludes rows recorded in the alias-prefixed REPOSITORYMOVE table as moved under
                // a new id.
                repositoryFilter = String.Format(@"AND NOT EXISTS (SELECT 1 FROM [{0}_REPOSITORYMOVE] as rm WITH (READUNCOMMITTED) WHERE rm.REPOSITORYMOVENEWID = {0}.{1}ID)", tableAlias, RepositoryFilterCondition);
            }
            dbCommand.CommandText = dbCommand.CommandText.Replace("{filter}", string.Format(" {0} {1}{2}", filterPrefix, RepositoryFilterCondition, repositoryFilter));
          
            // The default alias "c" yields unsuffixed parameter names. Alias "s" yields names such
            // as "@REPOSITORYIDs", so several aliases can share one command without name clashes.
            tableAlias = tableAlias == "c" ? String.Empty : tableAlias;

            AddParameter(dbCommand, "@DEFAULTREPOSITORYID" + tableAlias, ConnectionDefinitionManager.DefaultRepositoryID);
            // A RepositoryID that is not a valid GUID string falls back to the default repository.
            Guid repoIDUSed = (Utils.StringUtils.IsGuid(RepositoryID))?new Guid(RepositoryID): ConnectionDefinitionManager.DefaultRepositoryID;

            AddParameter(dbCommand, "@REPOSITORYID" + tableAlias, GetGuidValue(repoIDUSed, ConnectionDefinitionManager.DefaultRepositoryID));
            AddParameter(dbCommand, "@GLOBALREPOSITORYID" + tableAlias, GetGuidValue(RepositoryManager.GlobalRepositoryID, null));
           
            if (includeMovedToOtherRepo)
            {
                AddParameter(dbCommand, ConstantHelpers.Database.DEFAULT_REPOSITORY_ID + tableAlias, ConnectionDefinitionManager.DefaultRepositoryID);
                AddParameter(dbCommand, ConstantHelpers.Database.KEY_REPOSITORY_ID + tableAlias, GetGuidValue(repoIDUSed, ConnectionDefinitionManager.DefaultRepositoryID));
                AddParameter(dbCommand, ConstantHelpers.Database.GLOBAL_REPOSITORY_ID + tableAlias, GetGuidValue(RepositoryManager.GlobalRepositoryID, null));
            }

            // Once a condition has been injected, later filters on the same statement must be
            // joined with AND.
            filterPrefix = ConstantHelpers.Database.AND;
        }

        #endregion
    }
}
