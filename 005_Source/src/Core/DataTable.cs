using System;
using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// A table of values that does not depend on System.Data: named, typed columns and rows of values.
    /// </summary>
    public class DataTable
    {
        public DataTable()
        {
            Columns = new ColumnCollection();
            Rows = new List<object[]>();
        }

        public ColumnCollection Columns { get; private set; }

        public List<object[]> Rows { get; private set; }

        /// <summary>
        /// The columns of the table: their names and the types of their values.
        /// </summary>
        public class ColumnCollection : List<KeyValuePair<string, Type>>
        {
            public void Add(string columnName, Type type)
            {
                Add(new KeyValuePair<string, Type>(columnName, type));
            }
        }
    }
}
