/*
 * Reads a MySQL database's structure into an XML document and also creates, checks and runs
 * commands against MySQL schemas. GetDatabaseSchema runs one multi-statement query whose seven
 * result sets fill a DataSet, maps each set into a private row class, then nests columns,
 * constraints and triggers under each table and adds routines and views beside them. The
 * connection helpers share one pattern: NewConnectionSafe makes repeated open attempts,
 * OpenConnectionSafe is then called again (a no-op when already open), and the caller closes and
 * disposes the connection in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using MySql.Data.MySqlClient;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Static helpers; the methods whose first parameter is marked this can also be called as
    /// extension methods on a connection string or IDbConnection.
    /// </summary>
    public static class MySQLHelper
    {
        private const string SchemaQuery = "\r\nselect\r\n\t(select DatabaseVersion from {DatabaseInfo} limit 1)\r\n\t,database()\r\n\t,@@hostname\r\n    ,(select ID from versioning) as Timestamp\r\n    ,@@default_storage_engine\r\n    ,@@version;\r\n\t\r\nSELECT c.table_name as 'Table', c.column_name as 'Name', c.COLUMN_DEFAULT as 'Default', c.IS_NULLABLE as 'Nullable', c.DATA_TYPE as 'Type', case when c.CHARACTER_MAXIMUM_LENGTH >= 65535 then null else c.CHARACTER_MAXIMUM_LENGTH END as 'Length', t.engine, c.character_set_name, c.collation_name, t.TABLE_COLLATION\r\nFROM INFORMATION_SCHEMA.COLUMNS c\r\n\tinner join INFORMATION_SCHEMA.TABLES t on c.TABLE_SCHEMA = t.TABLE_SCHEMA and c.table_name = t.table_name \r\nWHERE c.table_schema = database()\r\norder by 1, 2;\r\n\r\n-- triggers\r\nselect EVENT_OBJECT_TABLE as 'Table', trigger_name as 'Name', ACTION_TIMING as 'Timing', EVENT_MANIPULATION as 'Event', ACTION_ORIENTATION as 'Orientation', action_statement as 'Code'\r\nfrom INFORMATION_SCHEMA.TRIGGERS\r\nWHERE trigger_schema = database()\r\norder by 1;\r\n\r\n-- procedures/functions\r\nselect ROUTINE_NAME as 'Name', ROUTINE_TYPE as 'Type', DATA_TYPE as 'DataType', ROUTINE_DEFINITION as 'Code'\r\nfrom INFORMATION_SCHEMA.ROUTINES\r\nWHERE routine_schema = database()\r\norder by 1;\r\n\r\n-- views\r\nselect table_NAME as 'Name', view_DEFINITION as 'Code'\r\nfrom information_schema.views\r\nWHERE table_schema = database()\r\norder by 1;\r\n\r\n-- constraints\r\nselect constraint_name as 'Name', TABLE_NAME as 'Table', CONSTRAINT_TYPE as 'Type'\r\nfrom INFORMATION_SCHEMA.TABLE_CONSTRAINTS\r\nWHERE CONSTRAINT_SCHEMA = database()\r\norder by 2, 1;\r\n\r\n-- constraint columns\r\nselect Table_NAME as 'Table', CONSTRAINT_NAME as 'Name', COLUMN_NAME as 'Column', Ordinal_Position as 'Position', Referenced_table_name as 'ReferencedTable', Referenced_Column_Name as 'ReferencedColumn'\r\nfrom INFORMATION_SCHEMA.KEY_COLUMN_USAGE\r\nWHERE CONSTRAINT_SCHEMA = database()\r\norder by CONSTRAINT_NAME, ORDINAL_POSITION;\r\n";

        #region Schema

        /// <summary>
        /// One row of result set 1; engine and both collations come from the
        /// INFORMATION_SCHEMA.TABLES join, so every column of a table carries the same table
        /// values.
        /// </summary>
        private class Column
        {
            public string Table { get; set; }
            public string Name { get; set; }
            public string Default { get; set; }
            public string Nullable { get; set; }
            public string Type { get; set; }
            /// <summary>
            /// Nullable because the query returns null both for non-character types and for lengths
            /// of 65535 or more.
            /// </summary>
            public long? Length { get; set; }
            public string Engine { get; set; }
            public string Charset { get; set; }
            public string Collation { get; set; }
            public string TableCollation { get; set; }
        }

        private class Trigger
        {
            public string Table { get; set; }
            public string Name { get; set; }
            public string Timing { get; set; }
            public string Event { get; set; }
            public string Orientation { get; set; }
            public string Code { get; set; }
        }

        private class Routine
        {
            public string Name { get; set; }
            public string Type { get; set; }
            public string DataType { get; set; }
            public string Code { get; set; }
        }

        private class View
        {
            public string Name { get; set; }
            public string Code { get; set; }
        }

        /// <summary>
        /// One row of result set 5; matched to its columns in ConstraintColumn by both Name and
        /// Table.
        /// </summary>
        private class Constraint
        {
            public string Name { get; set; }
            public string Table { get; set; }
            public string Type { get; set; }
        }

        /// <summary>
        /// One row of result set 6; Position orders the columns of a multi-column key, and the
        /// Referenced fields are empty except for foreign keys.
        /// </summary>
        private class ConstraintColumn
        {
            public string Table { get; set; }
            public string Name { get; set; }
            public string Column { get; set; }
            public long? Position { get; set; }
            public string ReferencedTable { get; set; }
            public string ReferencedColumn { get; set; }
        }

        #endregion

        /// <summary>
        /// Reads a numeric cell whose CLR type varies with the server, using the column's reported
        /// type so Field&lt;T&gt; does not fail its cast; for example a ulong 255 becomes 255L. A
        /// DBNull cell gives null, and any type not listed goes through Convert.ToInt32, so values
        /// beyond the int range throw there.
        /// </summary>
        private static long? GetNullableNumericType(DataRow dataRow, string fieldName, Type dataType)
        {
            if (!dataRow.IsNull(fieldName))
            {
                if (dataType == typeof(long))
                    return dataRow.Field<long>(fieldName);
                if (dataType == typeof(ulong))
                    return Convert.ToInt64(dataRow.Field<ulong>(fieldName));
                if (dataType == typeof(uint))
                    return Convert.ToInt64(dataRow.Field<uint>(fieldName));
                if (dataType == typeof(int))
                    return Convert.ToInt64(dataRow.Field<int>(fieldName));

                return Convert.ToInt32(dataRow.Field<object>(fieldName));
            }

            return null;
        }

        /// <summary>
        /// Replaces a null cell with defaultValue; Field&lt;string&gt; on a column that is not a
        /// string throws, which aborts the whole list being built in GetDatabaseSchema.
        /// </summary>
        private static string GetField(DataRow dataRow, string fieldName, string defaultValue = "")
        {
            var value = dataRow.Field<string>(fieldName);
            if (value == null)
                value = defaultValue;
            return value;
        }

        /// <summary>
        /// Returns null for a null row or for any failure such as an index past the last column; a
        /// DBNull cell turns into an empty string through ToString.
        /// </summary>
        private static string GetItems(DataRow dataRow, int cellIndex)
        {
            if (dataRow == null)
                return null;

            try
            {
                return dataRow[cellIndex].ToString();
            }
            catch
            {
                // noop
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string when the connection opens and the test query runs, otherwise the
        /// exception message; the query's results are not read.
        /// </summary>
        public static string TestSchemaConnection(string connectionString)
        {
            string error;

            var connection = new MySqlConnection(connectionString);

            try
            {
                if (OptionManager.Options.IsDebugLevel(DebugLevel.Increased))
                {
                    // The password is blanked on a copy of the connection string, so the debug
                    // message shows every setting except it.
                    var builder = new MySqlConnectionStringBuilder(connectionString);
                    builder.Password = "";
                    Kernel.UIService.ShowMessage(string.Format(MsgResources.UsingConnectionStringX, builder.ToString()));
                }

                connection.Open();
                var c = new MySqlCommand("select version(); show session variables like 'collation%';", connection);
                c.ExecuteReader();
                error = string.Empty;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                connection?.Dispose();
            }

            return error;
        }

        /// <summary>
        /// Returns the XML as a string; result sets that are missing or fail to map leave their
        /// list empty, so the output still has every section element, possibly with no children.
        /// </summary>
        public static string GetDatabaseSchema(this string connectionString)
        {
            string serverVersion, serverSchema, serverDateTime, serverEngine, serverVariables;
            var columns = new List<Column>();
            var triggers = new List<Trigger>();
            var routines = new List<Routine>();
            var views = new List<View>();
            var constraints = new List<Constraint>();
            var constraintColumns = new List<ConstraintColumn>();

            var ds = new DataSet();
            try
            {
                // The first attempt uses the mixed-case table name; if it throws, the exception is
                // logged and the same query is retried with the lowercase name, which matters on
                // servers that compare table names case-sensitively.
                var da = new MySqlDataAdapter(SchemaQuery.Replace("{DatabaseInfo}", "DatabaseInfo"), connectionString);
                da.Fill(ds);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                try
                {
                    var da = new MySqlDataAdapter(SchemaQuery.Replace("{DatabaseInfo}", "databaseinfo"), connectionString);
                    da.Fill(ds);
                }
                catch (Exception ex2)
                {
                    LogManager.LogDebug(ex2);
                }
            }

            var schemaCommand = "";
            // Values are taken by position from the single row of result set 0: index 5 is
            // @@version, 1 is database(), 3 is the versioning ID, 4 is the storage engine, 2 is
            // @@hostname and 0 is DatabaseVersion.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                var row = ds.Tables[0].Rows[0];
                serverVersion = GetItems(row, 5);
                serverSchema = GetItems(row, 1);
                serverDateTime = GetItems(row, 3);
                serverEngine = GetItems(row, 4);
                serverVariables = GetItems(row, 2);
                schemaCommand = GetItems(row, 0);
            }
            else
            {
                // schemaCommand keeps its empty-string start value in this branch.
                serverVersion = string.Empty;
                serverSchema = string.Empty;
                serverDateTime = string.Empty;
                serverEngine = string.Empty;
                serverVariables = string.Empty;
            }

            try
            {
                // Each section below reads one result set in its own try; when the set is absent,
                // the indexer throws, the exception is logged and the list stays empty, so one bad
                // set does not stop the others.
                var table = ds.Tables[1];
                // The Length column's runtime type is read once and passed to
                // GetNullableNumericType for every row.
                var lengthType = table.Columns["Length"].DataType;
                // If any row throws while mapping, ToList never finishes and columns keeps its
                // empty list rather than a partial one.
                columns = table.Rows.Cast<DataRow>()
                    .Select(row =>
                        new Column
                        {
                            Table = GetField(row, "Table", ""),
                            Name = GetField(row, "Name", ""),
                            Default = GetField(row, "Default", ""),
                            Nullable = GetField(row, "Nullable", ""),
                            Type = GetField(row, "Type", ""),
                            Length = GetNullableNumericType(row, "Length", lengthType),
                            Engine = GetField(row, "engine", ""),
                            Charset = GetField(row, "character_set_name", ""),
                            Collation = GetField(row, "collation_name", ""),
                            TableCollation = GetField(row, "TABLE_COLLATION", ""),
                        }).ToList();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            try
            {
                var row = ds.Tables[2];
                triggers = row.Rows.Cast<DataRow>()
                    .Select(r =>
                        new Trigger
                        {
                            Table = GetField(r, "Table", ""),
                            Name = GetField(r, "Name", ""),
                            Timing = GetField(r, "Timing", ""),
                            Event = GetField(r, "Event", ""),
                            Orientation = GetField(r, "Orientation", ""),
                            Code = GetField(r, "Code", ""),
                        }).ToList();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            try
            {
                var col = ds.Tables[3];
                routines = col.Rows.Cast<DataRow>()
                    .Select(row =>
                        new Routine
                        {
                            Name = GetField(row, "Name", ""),
                            Type = GetField(row, "Type", ""),
                            DataType = GetField(row, "DataType", ""),
                            Code = GetField(row, "Code", ""),
                        }).ToList();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            try
            {
                // Constraints are read from index 5 and views from index 4 further down; the
                // sections are independent, so their order in the code does not matter.
                var col = ds.Tables[5];
                constraints = col.Rows.Cast<DataRow>()
                    .Select(row =>
                        new Constraint
                        {
                            Table = GetField(row, "Table", ""),
                            Name = GetField(row, "Name", ""),
                            Type = GetField(row, "Type", ""),
                        }).ToList();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            try
            {
                // Position's runtime type is taken from the schema, just like Length above.
                var col = ds.Tables[6];
                var positionType = col.Columns["Position"].DataType;
                constraintColumns = col.Rows.Cast<DataRow>()
                    .Select(row =>
                        new ConstraintColumn
                        {
                            Table = GetField(row, "Table", ""),
                            Name = GetField(row, "Name", ""),
                            Column = GetField(row, "Column", ""),
                            Position = GetNullableNumericType(row, "Position", positionType),
                            ReferencedTable = GetField(row, "ReferencedTable", ""),
                            ReferencedColumn = GetField(row, "ReferencedColumn", ""),
                        }).ToList();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            try
            {
                var col = ds.Tables[4];
                views = col.Rows.Cast<DataRow>()
                    .Select(row =>
                        new View
                        {
                            Name = GetField(row, "Name", ""),
                            Code = GetField(row, "Code", ""),
                        }).ToList();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            // Tables are derived only from the columns list: a table with no column rows gets no
            // element, and its constraints and triggers are left out too. Engine and collation
            // come from the first column in each group, since all of them carry the same table
            // values.
            var tablesByName = (from c in columns
                                group c by c.Table
                into gsmgrp
                                orderby gsmgrp.Key
                                select new
                                {
                                    Table = gsmgrp.Key,
                                    Engine = gsmgrp.First().Engine,
                                    Collation = gsmgrp.First().TableCollation,
                                }).ToList();

            // Conditional children evaluate to null when they don't apply; XElement skips null
            // content, so the element is simply absent. Values equal to "-NULL-" are treated like
            // empty ones.
            var tablesElement = new XElement("tables",
                from t in tablesByName
                select new XElement(
                    "Table",
                    new XElement("Name", t.Table),
                    new XElement("engine", t.Engine),
                    !string.IsNullOrEmpty(t.Collation) && t.Collation != "-NULL-" ? new XElement("collate", t.Collation) : null,
                    new XElement("columns",
                        from c in columns.Where(x => x.Table == t.Table).OrderBy(x => x.Name)
                        select new XElement("Column",
                            new XElement("Name", c.Name),
                            !string.IsNullOrEmpty(c.Default) && c.Default != "-NULL-" ? new XElement("Default", c.Default) : null,
                            new XElement("Nullable", c.Nullable),
                            new XElement("Type", c.Type),
                            c.Length.HasValue ? new XElement("Length", c.Length) : null,
                            !string.IsNullOrEmpty(c.Collation) && c.Collation != "-NULL-" ? new XElement("collate", c.Collation) : null,
                            !string.IsNullOrEmpty(c.Charset) && c.Charset != "-NULL-" ? new XElement("charset", c.Charset) : null)),
                    new XElement("constraints",
                        from cr in constraints.Where(x => x.Table == t.Table).OrderBy(x => x.Name)
                        select new XElement("constraint",
                            new XElement("Name", cr.Name),
                            new XElement("Type", cr.Type),
                            new XElement("columns",
                                from ccr in constraintColumns.Where(x => x.Name == cr.Name && x.Table == cr.Table).OrderBy(x => x.Position)
                                select new XElement("Column",
                                    new XElement("Name", ccr.Column),
                                    !string.IsNullOrEmpty(ccr.ReferencedTable) ? new XElement("ReferencedTable", ccr.ReferencedTable) : null,
                                    !string.IsNullOrEmpty(ccr.ReferencedColumn) ? new XElement("ReferencedColumn", ccr.ReferencedColumn) : null)))),
                    new XElement("triggers",
                        from tr in triggers.Where(x => x.Table == t.Table).OrderBy(x => x.Name)
                        select new XElement("trigger",
                            new XElement("Name", tr.Name),
                            new XElement("Timing", tr.Timing),
                            new XElement("Event", tr.Event),
                            new XElement("Orientation", tr.Orientation),
                            new XElement("Code", new XCData(tr.Code ?? string.Empty))))));

            // Routines and views are sorted by name so the output order does not depend on the
            // server's row order.
            var routinesScript = routines.OrderBy(s => s.Name).Select(r => new XElement("routine",
                    new XElement("Name", r.Name),
                    new XElement("Type", r.Type),
                    new XElement("DataType", r.DataType),
                    new XElement("Code", new XCData(r.Code ?? string.Empty)))).ToList();

            var viewssScript = views.OrderBy(s => s.Name).Select(v => new XElement("view",
                new XElement("Name", v.Name),
                new XElement("Code", new XCData(v.Code ?? string.Empty)))).ToList();

            // The root is named database and also holds a child element named database whose value
            // comes from DatabaseVersion in result set 0.
            return new XElement("database",
                    new XElement("version", SystemManager.AssemblyVersion),
                    new XElement("serversoftware", serverVersion),
                    new XElement("serverschema", serverSchema),
                    new XElement("storageengine", serverEngine),
                    new XElement("generationdatetime", serverDateTime),
                    new XElement("database", schemaCommand),
                    new XElement("servervariables", serverVariables),
                    tablesElement,
                    new XElement("routines", routinesScript),
                    new XElement("views", viewssScript))
                .ToString();
        }


        /// <summary>
        /// Does nothing when SchemaExists finds the name. A MySqlException is shown to the user
        /// rather than thrown, while other exception types still propagate to the caller.
        /// </summary>
        public static void CreateSchema(string schema, string connectionString)
        {
            if (SchemaExists(schema, connectionString))
                return;

            MySqlTransaction transaction = null;
            // NewConnectionSafe has usually opened the connection already, and OpenConnectionSafe
            // then returns true without reopening it.
            var connection = NewConnectionSafe(connectionString, 3);

            try
            {
                OpenConnectionSafe(connection);

                transaction = connection.BeginTransaction();
                // Backticks inside the name are doubled so the whole name stays inside the quoted
                // identifier; for example a`b becomes `a``b`.
                ExecuteNonQuery(string.Format("CREATE DATABASE `{0}`", ProtectBacktick(schema ?? string.Empty)), null, transaction);

                transaction.Commit();
            }
            catch (MySqlException ex)
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.FailedToCreateSchema + ex.Message);
            }
            finally
            {
                connection?.Dispose();
            }
        }

        /// <summary>
        /// Runs on the transaction's own connection and returns the affected row count, or -1 when
        /// no transaction is given; committing and disposing stay with the caller.
        /// </summary>
        public static int ExecuteNonQuery(string sql, MySqlParameter[] parameters, MySqlTransaction transaction)
        {
            if (transaction == null)
                return -1;

            var command = transaction.Connection.CreateCommand();

            if (!ArrayUtils.IsNullOrEmpty(parameters))
                command.Parameters.AddRange(parameters);

            command.Transaction = transaction;
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns -1 for a null or empty sql without connecting; otherwise it opens a connection
        /// with up to three attempts, runs the command and returns the affected row count.
        /// </summary>
        public static int ExecuteNonQuery(string sql, IDbDataParameter[] parameters, string connectionString)
        {
            const int retryCount = 3;
            if (string.IsNullOrEmpty(sql))
                return -1;

            var retVal = -1;

            var conn = NewConnectionSafe(connectionString, retryCount);
            try
            {
                OpenConnectionSafe(conn);
                try
                {
                    var command = conn.CreateCommand();
                    if (!ArrayUtils.IsNullOrEmpty(parameters))
                        command.Parameters.AddRange(parameters);

                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;
                    retVal = command.ExecuteNonQuery();
                }
                finally
                {
                    // The inner finally closes the connection even when the command throws; the
                    // outer one disposes it.
                    conn.Close();
                }
            }
            finally
            {
                conn?.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Convenience overload with no parameters.
        /// </summary>
        public static int ExecuteNonQuery(string sql, string connectionString)
        {
            return ExecuteNonQuery(sql, null, connectionString);
        }

        /// <summary>
        /// Returns null for an empty string, otherwise the first connection that opens. After
        /// retryCount failures it returns the last connection tried, which has already been closed
        /// and disposed. A retryCount of 0 or less still makes one attempt, because the loop tests
        /// its condition only after each pass.
        /// </summary>
        public static MySqlConnection NewConnectionSafe(this string connectionString, int retryCount = 3)
        {
            if (string.IsNullOrEmpty(connectionString))
                return null;

            var retryAttempt = 0;
            MySqlConnection connection;
            do
            {
                retryAttempt++;
                connection = new MySqlConnection(connectionString);
                if (OpenConnectionSafe(connection))
                    return connection;

                connection.Close();
                connection.Dispose();
            } while (retryAttempt < retryCount);

            // Only reached when every attempt failed; with retryCount 3 that means three separate
            // connection objects were created and released.
            return connection;
        }

        /// <summary>
        /// Returns true if the connection is already open or opens now, false for null. States
        /// other than Closed, such as Connecting or Broken, return false without trying.
        /// </summary>
        public static bool OpenConnectionSafe(this IDbConnection dbConnection)
        {
            if (dbConnection == null)
                return false;

            if (dbConnection.State == ConnectionState.Open)
                return true;

            if (dbConnection.State != ConnectionState.Closed)
                return false;

            try
            {
                dbConnection.Open();
                return true;
            }
            catch (Exception exception)
            {
                // Only a MySqlException with this exact message, as ErrorManager.IsException
                // judges it, is turned into false; every other failure is rethrown, so
                // NewConnectionSafe retries only on this one error.
                if (ErrorManager.IsException<MySqlException>(exception, "Fatal error encountered during command execution."))
                    return false;

                throw;
            }
        }

        /// <summary>
        /// Doubles backticks for use inside a backtick-quoted identifier; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public static string ProtectBacktick(string stringToProtect)
        {
            return stringToProtect.Replace("`", "``");
        }

        /// <summary>
        /// Backslash-escapes single quotes for use inside a quoted string literal; a null argument
        /// throws NullReferenceException.
        /// </summary>
        public static string ProtectSingleQuote(string stringToProtect)
        {
            return stringToProtect.Replace("'", @"\'");
        }

        /// <summary>
        /// Counts SCHEMATA rows matching the name and returns true only when the count's text is
        /// exactly "1".
        /// </summary>
        public static bool SchemaExists(string schemaName, string connectionString)
        {
            var connection = NewConnectionSafe(connectionString, 3);
            try
            {
                OpenConnectionSafe(connection);
                try
                {
                    var mySqlCommand = connection.CreateCommand();
                    mySqlCommand.CommandType = CommandType.Text;
                    mySqlCommand.CommandText = "SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = ?schema";
                    // The name is bound as a parameter, so it needs no quoting here, unlike the
                    // CREATE DATABASE text built in CreateSchema.
                    mySqlCommand.Parameters.Add(new MySqlParameter("?schema", schemaName));

                    var countObject = mySqlCommand.ExecuteScalar();

                    var countBool = false;
                    if (!DataSetUtils.IsNullOrDBNull(countObject))
                    {
                        // A null or DBNull result, or a count of 0, leaves the answer false.
                        countBool = countObject.ToString() == "1";
                    }

                    return countBool;
                }
                finally
                {
                    connection.Close();
                }
            }
            finally
            {
                connection?.Dispose();
            }
        }
    }
}
