/*
 * Runs SQL through ADO.NET interfaces in overloads that differ in where the command runs: inside a
 * caller's transaction, on a caller's connection, or on a connection the method creates, opens and
 * disposes itself. Each overload that builds a command times the work in a DebugStopwatch created
 * from the formatted SQL. It then creates the command with CreateDbCommand, adds parameters with
 * AddParameters, and calls PrepareDbCommand just before executing. The scalar variants turn a
 * missing or NULL result into a default value: the generic ones cast the value, and the int ones
 * use Convert.ToInt32.
 */
using System;
using System.Data;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
	{
		/// <summary>
		/// Runs sql inside the caller's transaction on that transaction's connection and returns
		/// the provider's affected-row count. A commandTimeout of -1 leaves the command's own
		/// timeout unchanged.
		/// </summary>
		public int ExecuteNonQuery(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters, int commandTimeout = -1)
		{
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbTransaction.Connection))
				{
					// Binds the command to dbTransaction so the statement runs as part of it, not
					// only on the same connection.
					dbCommand.Transaction = dbTransaction;
					if (commandTimeout != -1)
						dbCommand.CommandTimeout = commandTimeout;
					this.AddParameters(dbCommand, parameters);

					int rowCount;
					// Called after the parameters and timeout are set, so PrepareDbCommand sees
					// the finished command.
					this.PrepareDbCommand(dbCommand);
					rowCount = dbCommand.ExecuteNonQuery();

					return rowCount;
				}
			}
		}

		/// <summary>
		/// Like the transaction overload but on a caller-supplied connection with no transaction;
		/// the connection is neither opened nor closed here.
		/// </summary>
		public int ExecuteNonQuery(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters, int commandTimeout = -1)
		{
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbConnection))
				{
					this.AddParameters(dbCommand, parameters);

					if (commandTimeout != -1)
						dbCommand.CommandTimeout = commandTimeout;

					this.PrepareDbCommand(dbCommand);
					return dbCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// The returned reader depends on dbConnection, so the caller must keep the connection open
		/// while reading and must dispose the reader; only the command is disposed here.
		/// </summary>
		public virtual IDataReader ExecuteReader(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters)
		{
			IDataReader dataReader = null;
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbConnection))
				{
					this.AddParameters(dbCommand, parameters);
					this.PrepareDbCommand(dbCommand);
					dataReader = dbCommand.ExecuteReader();
				}
			}

			return dataReader;
		}

		/// <summary>
		/// parameters may be omitted: a null or empty array skips AddParameters, while the other
		/// overloads pass the array straight through.
		/// </summary>
		public virtual IDataReader ExecuteReader(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters = null)
		{
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbTransaction.Connection))
				{
					dbCommand.Transaction = dbTransaction;
					if (!ArrayUtils.IsNullOrEmpty(parameters))
					{
						this.AddParameters(dbCommand, parameters);
					}
					this.PrepareDbCommand(dbCommand);
					return dbCommand.ExecuteReader();
				}
			}
		}

		public T ExecuteScalar<T>(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters)
		{
			object value;
			T result;
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbTransaction.Connection))
				{
					dbCommand.Transaction = dbTransaction;
					this.AddParameters(dbCommand, parameters);
					this.PrepareDbCommand(dbCommand);
					value = dbCommand.ExecuteScalar();

					// A query with no rows gives null and a NULL column gives DBNull; both return
					// default(T), such as 0 for int. Otherwise the value is cast directly, so T
					// must match the boxed type exactly; a boxed long cast to int throws
					// InvalidCastException.
					if (value == null || value == DBNull.Value)
						return default(T);
					else
					{
						result = (T)value;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Runs sql without parameters through the overload that opens its own connection.
		/// </summary>
		public T ExecuteScalar<T>(string sql)
		{
			return this.ExecuteScalar<T>(sql, null);
		}

		/// <summary>
		/// Creates, opens and disposes its own connection, so the query runs outside any caller
		/// transaction; a null parameters array is allowed.
		/// </summary>
		public virtual T ExecuteScalar<T>(string sql, IDbDataParameter[] parameters)
		{
			object value;
			T result = default(T);
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbConnection dbConnection = CreateDbConnection())
				{
					this.OpenConnection(dbConnection);
					using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbConnection))
					{
						if (parameters != null)
						{
							this.AddParameters(dbCommand, parameters);
						}
						this.PrepareDbCommand(dbCommand);
						value = dbCommand.ExecuteScalar();

						if (value == null || value == DBNull.Value)
							return default(T);
						else
						{
							result = (T)value;
						}
					}
				}
			}
			return result;
		}

		public T ExecuteScalar<T>(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters)
		{
			object value;
			T result;
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbConnection))
				{
					this.AddParameters(dbCommand, parameters);
					this.PrepareDbCommand(dbCommand);
					value = dbCommand.ExecuteScalar();

					if (value == null || value == DBNull.Value)
						return default(T);
					else
					{
						result = (T)value;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Only DBNull is tested here, but a null result reaches Convert.ToInt32, which returns 0
		/// for null. Convert also changes numeric types: a boxed long 42 gives 42, and a value
		/// beyond int range throws OverflowException.
		/// </summary>
		public int ExecuteScalar(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters)
		{
			object value;
			int result;
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbTransaction.Connection))
				{
					dbCommand.Transaction = dbTransaction;
					this.AddParameters(dbCommand, parameters);
					this.PrepareDbCommand(dbCommand);
					value = dbCommand.ExecuteScalar();

					if (value == DBNull.Value)
						return 0;
					else
					{
						result = Convert.ToInt32(value);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same int conversion on a connection this method opens and disposes; unlike the generic
		/// overload, parameters goes to AddParameters even when null.
		/// </summary>
		public int ExecuteScalar(string sql, IDbDataParameter[] parameters)
		{
			object value;
			int result = 0;
			using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(sql), true, ProfilerLevel.ExecutionParameters))
			{
				using (IDbConnection dbConnection = CreateDbConnection())
				{
					this.OpenConnection(dbConnection);
					using (IDbCommand dbCommand = this.CreateDbCommand(sql, dbConnection))
					{
						this.AddParameters(dbCommand, parameters);
						this.PrepareDbCommand(dbCommand);
						value = dbCommand.ExecuteScalar();

						if (value == DBNull.Value)
							return 0;
						else
						{
							result = Convert.ToInt32(value);
						}
					}
				}
			}
			return result;
		}
	}
}
