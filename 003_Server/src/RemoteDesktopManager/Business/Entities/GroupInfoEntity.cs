using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class GroupInfoEntity
    {
        public bool CanAdd { get; set; }

        public bool CanDelete { get; set; }

        public bool CanEdit { get; set; }

        public string Description { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }

        public string OriginalName { get; set; }

        /// <summary>A group from a row of the GroupInfo table (a missing column or a null leaves the default).</summary>
        public static GroupInfoEntity ToEntity(DataRow row)
        {
            return new GroupInfoEntity
            {
                ID = ToGuid(Value(row, "ID")),
                Name = Value(row, "Name") as string,
                Description = Value(row, "Description") as string
            };
        }

        /// <summary>The group written as XML (its meta data).</summary>
        public string ToXml()
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(GroupInfoEntity)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        private static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) ? row[column] : null;
        }

        private static Guid ToGuid(object value)
        {
            if (value == null)
                return Guid.Empty;

            if (value is Guid guid)
                return guid;

            return value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : new Guid(value.ToString());
        }
    }
}
