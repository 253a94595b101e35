using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Daldevel.Utils
{
    /// <summary>
    /// Runs a query on a SQL Server database given by its connection string.
    /// </summary>
    public static class SqlClientUtils
    {
        public static DataSet GetDataSet(string sql, string connectionString, IDbDataParameter[] parameters)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = CreateCommand(sql, connection, parameters))
            using (var adapter = new SqlDataAdapter(command))
            {
                var dataSet = new DataSet();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        public static T ExecuteScalar<T>(string sql, string connectionString, IDbDataParameter[] parameters)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = CreateCommand(sql, connection, parameters))
            {
                connection.Open();
                object value = command.ExecuteScalar();
                return value == null || value is DBNull ? default(T) : (T)Convert.ChangeType(value, typeof(T));
            }
        }

        public static T ExecuteScalar<T>(string sql, IDbDataParameter[] parameters, string connectionString)
        {
            return ExecuteScalar<T>(sql, connectionString, parameters);
        }

        private static SqlCommand CreateCommand(string sql, SqlConnection connection, IDbDataParameter[] parameters)
        {
            var command = new SqlCommand(sql, connection);
            if (parameters != null)
            {
                foreach (IDbDataParameter parameter in parameters)
                {
                    ((IList)command.Parameters).Add(parameter);
                }
            }

            return command;
        }
    }
}
