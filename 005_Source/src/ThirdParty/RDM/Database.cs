/*
 * Finds connections across several vaults in two ways: MultiVaultDatabaseSearch builds a
 * parameterised SQL query, and MultiVaultSearch filters the in-memory private connection list. Two
 * command helpers rewrite SQL text for connection loading on advanced data sources.
 * RemoveDeprecatedColumnsFromCommandCtor picks the column list according to the Support* flags.
 * AddExtraConnectionsCtorFilteringToCommand fills or clears the placeholders and hands a
 * repository predicate back to its caller through a ref argument.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Enums;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Resources;
using Daldevel.Utils;
using System.IO;
using Daldevel.RemoteDesktopManager.Services;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
	{
		#region Data Access

		/// <summary>
		/// Returns an empty array when no vault id is given, when no item yields a predicate, or
		/// when the query fails. Otherwise it returns one Connection per result row.
		/// </summary>
		private Connection[] MultiVaultDatabaseSearch(Guid[] vaultIds, MultiVaultSearchItemParameters parms)
		{
			var connections = new List<Connection>();
			var parameters = new List<IDbDataParameter>();
			// Goes up once per item, even for items that add nothing, so every item gets its own
			// parameter names (@param0, @param1CreatedDateMin, ...).
			var dataIndex = 0;
			var items = parms.Data;
			var predicate = new List<string>();

			using (DebugStopwatchManager.Create("MultiVaultDatabaseSearch(connections)",
				ManagerFactory.ProfilerMvs, ManagerFactory.ProfilerMvsLevel))
			{
				// Becomes a comma-separated list of quoted Guids for the IN clause. Two vaults a
				// and b give "'a', 'b'".
				var repositoryParameter = string.Empty;

				if (vaultIds != null && vaultIds.Any())
				{
					foreach (var vaultId in vaultIds)
					{
						if (string.IsNullOrWhiteSpace(repositoryParameter))
						{
							repositoryParameter += "'" + vaultId + "'";
						}
						else
						{
							repositoryParameter += ", '" + vaultId + "'";
						}
					}
				}

				// Each item adds at most one predicate. For example, a Domain item with an empty
				// value at index 0 is skipped, and a UserName item at index 1 then binds @param1.
				foreach (var item in items)
				{
					switch (item.SearchItemType)
					{
						case SearchItemType.ConnectionType:
							predicate.Add(string.Format("{0}connections.connections_Type=@param{1}", this.SQLTablePrefix, dataIndex));
							// Enum.Parse throws when Value names no ConnectionType. This runs
							// before the try block below, so that exception reaches the caller.
							parameters.Add(this.CreateParameter("@param" + dataIndex, (int)Enum.Parse(typeof(ConnectionType), item.Value)));
							break;

						case SearchItemType.CreatedDate:
							// Both ends of the date range are separate parameters sharing the
							// item's index, and BETWEEN includes both ends.
							predicate.Add(string.Format("({0}connections.connections_CreatedDate BETWEEN @param{1}CreatedDateMin AND @param{1}CreatedDateMax)", this.SQLTablePrefix, dataIndex));
							parameters.Add(CreateParameter("@param" + dataIndex + "CreatedDateMin", item.BeginDate));
							parameters.Add(CreateParameter("@param" + dataIndex + "CreatedDateMax", item.EndDate));
							break;

						case SearchItemType.Domain:
							if (string.IsNullOrEmpty(item.Value))
							{
								break;
							}

							if ((SearchItemText.Exactly == item.ExpressionOption))
							{
								predicate.Add(string.Format("{0}connections.connections_GeneralDomain=@param{1}", this.SQLTablePrefix, dataIndex));
								parameters.Add(this.CreateParameter("@param" + dataIndex, item.Value));
							}
							else
							{
								// BeginsAndEndsWith sets both flags, and BeginsWith or EndsWith
								// sets one. Both flags are passed to LikeEscapeString to build the
								// LIKE pattern, which is matched case-insensitively with the
								// class's escape character.
								var startsWith
									= (SearchItemText.BeginsWith == item.ExpressionOption || SearchItemText.BeginsAndEndsWith == item.ExpressionOption) ? true : false;
								var endsWith =
									(SearchItemText.BeginsAndEndsWith == item.ExpressionOption || SearchItemText.EndsWith == item.ExpressionOption) ? true : false;

								predicate.Add(string.Format("{0}connections.connections_GeneralDomain LIKE @param{1} COLLATE NOCASE ESCAPE '" + LikeEscapeCharacter + "'", this.SQLTablePrefix, dataIndex));
								parameters.Add(this.CreateParameter("@param" + dataIndex, this.LikeEscapeString(item.Value, startsWith, endsWith)));
							}
							break;

						case SearchItemType.ModifiedDate:
							predicate.Add(string.Format("({0}connections.connections_ModifiedDate BETWEEN @param{1}ModifiedDateMin AND @param{1}ModifiedDateMax)", this.SQLTablePrefix, dataIndex));
							parameters.Add(CreateParameter("@param" + dataIndex + "ModifiedDateMin", item.BeginDate));
							parameters.Add(CreateParameter("@param" + dataIndex + "ModifiedDateMax", item.EndDate));
							break;

						case SearchItemType.UserName:
							if (string.IsNullOrEmpty(item.Value))
							{
								break;
							}

							if ((SearchItemText.Exactly == item.ExpressionOption))
							{
								predicate.Add(string.Format("{0}connections.connections_GeneralUsername=@param{1}", this.SQLTablePrefix, dataIndex));
								parameters.Add(this.CreateParameter("@param" + dataIndex, item.Value));
							}
							else
							{
								var startsWith
									= (SearchItemText.BeginsWith == item.ExpressionOption || SearchItemText.BeginsAndEndsWith == item.ExpressionOption) ? true : false;
								var endsWith =
									(SearchItemText.EndsWith == item.ExpressionOption || SearchItemText.BeginsAndEndsWith == item.ExpressionOption) ? true : false;

								predicate.Add(string.Format("{0}connections.connections_GeneralUsername LIKE @param{1} COLLATE NOCASE ESCAPE '" + LikeEscapeCharacter + "'", this.SQLTablePrefix, dataIndex));
								parameters.Add(this.CreateParameter("@param" + dataIndex, this.LikeEscapeString(item.Value, startsWith, endsWith)));
							}
							break;

						default:
							break;
					}

					++dataIndex;
				}

				DataTable results;

				try
				{
					// This check sits inside the try, so an empty search returns an empty array
					// before any SQL is run.
					if (predicate.Count < 1 || string.IsNullOrWhiteSpace(repositoryParameter))
					{
						return new Connection[0];
					}

					results = this.GetData(string.Format("SELECT * FROM {0}connections WHERE connections_RepositoryID IN ({1}) AND ({2}) ORDER BY connections_RepositoryID COLLATE NOCASE, connections_Host COLLATE NOCASE", SQLTablePrefix, repositoryParameter, BuildPredicates(predicate)), parameters.ToArray());
				}
				catch (Exception ex)
				{
					LogManager.LogSilentError(ex);
					return new Connection[0];
				}

				if (results == null)
				{
					return new Connection[0];
				}

				foreach (DataRow connection in results.Rows)
				{
					if (connection == null)
					{
						continue;
					}

					string repoId = DataRowHelper.GetStringField(connection, "repositoryid");
					string connId = DataRowHelper.GetStringField(connection, "connections_id");

					Connection newConnection = null;
					// A row from the currently open repository resolves to the already loaded
					// Connection by id. A row from another vault gets a new, partly filled
					// instance.
					if (RepositoryManager.IsCurrentRepository(DataSourceManager.DataSourceID, repoId))
					{
						newConnection = ConnectionManager.FindConnection(connId);
					}
					else
					{
						// The new instance is built from the stored type (defaulting to 1 when the
						// field is missing) and then given only its name, id, group, repository
						// and description.
						newConnection =
							ConnectionManager.CreateConnectionInstance(
								(ConnectionType)DataRowHelper.GetIntField(connection, "connections_Type", 1), false);
						newConnection.Name = DataRowHelper.GetStringField(connection, "connections_Name");
						newConnection.ID = new Guid(connId);
						newConnection.Group = DataRowHelper.GetStringField(connection, "connections_Group");

						newConnection.RepositoryID = repoId;
						newConnection.Description = DataRowHelper.GetStringField(connection, "connections_Description");
					}

					// FindConnection can return null when the id is not loaded, and such rows are
					// dropped.
					if (newConnection != null)
					{
						connections.Add(newConnection);
					}
				}

				return connections.ToArray();
			}
		}

		/// <summary>
		/// Filters PrivateConnectionManager.Connections in memory. Each item narrows the result of
		/// the previous ones, so all items must match.
		/// </summary>
		private Connection[] MultiVaultSearch(MultiVaultSearchItemParameters parms)
		{
			// Data = Items
			var items = parms.Data;

			var relevantConnections = new List<Connection>();
			relevantConnections.AddRange(PrivateConnectionManager.Connections);
			var searchCount = 0;

			foreach (MultiVaultSearchItemData item in items)
			{
				switch (item.SearchItemType)
				{
					case SearchItemType.ConnectionType:
						ConnectionType connectionType = (ConnectionType)Enum.Parse(typeof(ConnectionType), item.Value);
						relevantConnections = relevantConnections.Where(x => x.ConnectionType == connectionType).ToList();
						break;

					case SearchItemType.CreatedDate:
						// Both date bounds are inclusive, as with BETWEEN in the database search.
						relevantConnections = relevantConnections.Where(x => x.CreationDate >= item.BeginDate && x.CreationDate <= item.EndDate).ToList();
						break;

					case SearchItemType.Domain:
						if (string.IsNullOrWhiteSpace(item.Value))
						{
							// A blank Domain or UserName value skips the item without counting it
							// in searchCount.
							continue;
						}

						switch (item.ExpressionOption)
						{
							// BeginsAndEndsWith is matched with Contains here, not with separate
							// prefix and suffix checks.
							case SearchItemText.BeginsAndEndsWith:
								relevantConnections = relevantConnections.Where(x => x.DomainName != null && x.DomainName.Contains(item.Value)).ToList();
								break;

							case SearchItemText.BeginsWith:
								relevantConnections = relevantConnections.Where(x => x.DomainName != null && x.DomainName.StartsWith(item.Value)).ToList();
								break;

							case SearchItemText.EndsWith:
								relevantConnections = relevantConnections.Where(x => x.DomainName != null && x.DomainName.EndsWith(item.Value)).ToList();
								break;

							case SearchItemText.Exactly:
								// string.Equals(string) compares ordinally, so this match is
								// case-sensitive, unlike the NOCASE comparison in the database
								// search.
								relevantConnections = relevantConnections.Where(x => x.DomainName != null && x.DomainName.Equals(item.Value)).ToList();
								break;
						}
						break;

					case SearchItemType.ModifiedDate:
						relevantConnections = relevantConnections.Where(x => x.UpdateDate >= item.BeginDate && x.UpdateDate <= item.EndDate).ToList();
						break;

					case SearchItemType.UserName:
						if (string.IsNullOrWhiteSpace(item.Value))
						{
							continue;
						}

						switch (item.ExpressionOption)
						{
							case SearchItemText.BeginsAndEndsWith:
								relevantConnections = relevantConnections.Where(x => x.UserName != null && x.UserName.Contains(item.Value)).ToList();
								break;

							case SearchItemText.BeginsWith:
								relevantConnections = relevantConnections.Where(x => x.UserName != null && x.UserName.StartsWith(item.Value)).ToList();
								break;

							case SearchItemText.EndsWith:
								relevantConnections = relevantConnections.Where(x => x.UserName != null && x.UserName.EndsWith(item.Value)).ToList();
								break;

							case SearchItemText.Exactly:
								relevantConnections = relevantConnections.Where(x => x.UserName != null && x.UserName.Equals(item.Value)).ToList();
								break;
						}
						break;

					default:
						break;
				}

				++searchCount;
			}

			// When every item was skipped, or there were no items, an empty array is returned
			// rather than the unfiltered list.
			if (searchCount <= 0)
			{
				return new Connection[0];
			}

			return relevantConnections.ToArray();
		}

		/// <summary>
		/// Removes deprecated columns from the command text, depending on the supported counts.
		/// </summary>
		/// <param name="cmd">The command.</param>
		private void RemoveDeprecatedColumnsFromCommandCtor(IDbCommand cmd)
		{
			// A null command or a non-advanced data source leaves the command untouched.
			if (cmd == null)
			{
				return;
			}

			if (!IsAdvancedDataSource)
			{
				return;
			}

			// Replaces any existing command text with this full column list. The {0} placeholder
			// receives SQLTablePrefix below.
			string cmdText = @"SELECT connections_Id, connections_RepositoryID, connections_Type, connections_Host, connections_Credentials, connections_Color, connections_ShortcutFileName, connections_FavoriteOrder, connections_CreatedDate, connections_ModifiedDate, connections_LastAccessed, connections_VaultName, connections_Name, connections_Group, connections_Order, connections_Description, connections_Template, connections_Tag, connections_Security, connections_Deleted, connections_NoReport, connections_UpdatedBy, connections_GeneralEnterpriseCred, connections_Attachments, connections_Handbook FROM {0}connections";

			// Each optional column is renamed to its current name when the matching Support flag
			// is set, or removed together with its leading comma otherwise. The enterprise
			// credential column also depends on SupportAttachmentCount. With attachments
			// unsupported and handbooks supported, the list ends in "connections_Deleted,
			// connections_NoReport, connections_UpdatedBy, connections_HandbookCount".
			cmdText = cmdText.Replace(", connections_GeneralEnterpriseCred", SupportAttachmentCount ? ", connections_General_EnterpriseCredential" : string.Empty);
			cmdText = cmdText.Replace(", connections_Attachments", SupportAttachmentCount ? ", connections_AttachmentCount" : string.Empty);
			cmdText = cmdText.Replace(", connections_Handbook", SupportHandbookCount ? ", connections_HandbookCount" : string.Empty);

			cmd.CommandText = string.Format(cmdText, SQLTablePrefix);
		}

		/// <summary>
		/// Adds the repository and version filtering to the command.
		/// </summary>
		/// <param name="cmd">The command.</param>
		private void AddExtraConnectionsCtorFilteringToCommand(IDbCommand cmd, ref string repositoryPredicateColumnSql, bool bMultiVaultSearch = false)
		{
			if (cmd == null)
			{
				return;
			}

			if (!IsAdvancedDataSource)
			{
				return;
			}

			// Version filtering applies only when caching is on and this is not a multi-vault
			// search. In every other case the placeholders are simply removed.
			if (CachingEnabled && !bMultiVaultSearch)
			{
				// When the security layer supports repositories, rows without a RepositoryID are
				// excluded.
				var repositoryFilter = Security != null && Security.IsRepositorySupported
					? " AND RepositoryID IS NOT NULL"
					: string.Empty;

				var allRepositoriesPredicate = string.Format(" WHERE {0}{1}.connections_Version BETWEEN @minVersion AND @maxVersion{2}",
					SQLTablePrefix, "connections", repositoryFilter);

				var minVersion = ConvertVersionFromBytes(ConnectionCacheVersion);

				AddParameter(cmd, "@minVersion", minVersion);
				// @maxVersion is MaxVersion only when VersionEqual(MinVersion) is true. Otherwise
				// both bounds equal the cache version, so the range covers a single version.
				AddParameter(cmd, "@maxVersion", VersionEqual(MinVersion) ? ConvertVersionFromBytes(MaxVersion) : minVersion);

				// The caller's column expression is aliased as RepositoryID, which the " AND
				// RepositoryID IS NOT NULL" filter refers to.
				var commandText = cmd.CommandText.Replace("{REPOSITORY_ID_PREDICATE_COLUMN_SQL}", repositoryPredicateColumnSql + " AS RepositoryID");
				commandText = commandText.Replace("{RESTRICTION_WHERE_PREDICATE}", SQLMaxVersion);
				commandText = commandText.Replace("{ALL_REPOS_WHERE_PREDICATE}", allRepositoriesPredicate);
				cmd.CommandText = commandText;

				// Overwrites the caller's variable so that its later SQL filters on the
				// RepositoryID alias through a @repoid parameter, which the caller must supply.
				repositoryPredicateColumnSql = " WHERE RepositoryID=@repoid";
			}
			else
			{
				cmd.CommandText = cmd.CommandText.Replace("{REPOSITORY_ID_PREDICATE_COLUMN_SQL}", string.Empty);
				cmd.CommandText = cmd.CommandText.Replace("{ALL_REPOS_WHERE_PREDICATE}", string.Empty);
				cmd.CommandText = cmd.CommandText.Replace("{RESTRICTION_WHERE_PREDICATE}", string.Empty);
			}
		}
		#endregion
	}
}
