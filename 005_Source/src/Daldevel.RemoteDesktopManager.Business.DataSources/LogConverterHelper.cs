using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Turns the rows read from the log tables into log entities: each column fills the property of the same name.
    /// </summary>
    public static class LogConverterHelper
    {
        public static ConnectionLogEntity[] ToConnectionLogEntities(this DataTable dataTable)
        {
            return ToEntities<ConnectionLogEntity>(dataTable);
        }

        public static ConnectionLastUsageEntity[] ToConnectionLastUsageEntities(DataTable dataTable)
        {
            return ToEntities<ConnectionLastUsageEntity>(dataTable);
        }

        public static ConnectionHistoryEntity[] ToConnectionHistoryEntities(DataTable dataTable)
        {
            return ToEntities<ConnectionHistoryEntity>(dataTable);
        }

        private static T[] ToEntities<T>(DataTable dataTable) where T : new()
        {
            var entities = new List<T>();
            if (dataTable == null)
            {
                return entities.ToArray();
            }

            var properties = new List<KeyValuePair<DataColumn, PropertyInfo>>();
            foreach (DataColumn column in dataTable.Columns)
            {
                PropertyInfo property = typeof(T).GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    properties.Add(new KeyValuePair<DataColumn, PropertyInfo>(column, property));
                }
            }

            foreach (DataRow row in dataTable.Rows)
            {
                var entity = new T();
                foreach (var pair in properties)
                {
                    if (!row.IsNull(pair.Key))
                    {
                        pair.Value.SetValue(entity, ConvertValue(row[pair.Key], pair.Value.PropertyType));
                    }
                }

                entities.Add(entity);
            }

            return entities.ToArray();
        }

        private static object ConvertValue(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }

            if (target == typeof(Guid))
            {
                return value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : new Guid(value.ToString());
            }

            if (target.IsEnum)
            {
                return Enum.ToObject(target, Convert.ToInt32(value));
            }

            return target == typeof(string) ? value.ToString() : Convert.ChangeType(value, target);
        }
    }
}
