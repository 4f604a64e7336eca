// Stand-in for SQL Server's System.Data.SqlClient: fills a DataTable, or a DataSet with one
// table per result set named through TableMappings ("Table", "Table1", ...).
using System.Data.Common;

namespace System.Data.SqlClient
{
    public class SqlDataAdapter : IDisposable
    {
        public SqlDataAdapter()
        {
        }

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public SqlCommand SelectCommand { get; set; }
        public DataTableMappingCollection TableMappings { get; } = new DataTableMappingCollection();

        /// <summary>
        /// Adds new tables on every call, so a DataSet already holding a table of that name makes
        /// Tables.Add throw. SqlDataAdapter would fill the existing table instead.
        /// </summary>
        public int Fill(DataSet dataSet)
        {
            var tables = SelectCommand.ReadTables();
            for (int i = 0; i < tables.Count; i++)
            {
                string sourceName = i == 0 ? "Table" : "Table" + i;
                tables[i].TableName = TableMappings.Contains(sourceName) ? TableMappings[sourceName].DataSetTable : sourceName;
                dataSet.Tables.Add(tables[i]);
            }
            return tables.Count > 0 ? tables[0].Rows.Count : 0;
        }

        public int Fill(DataTable dataTable)
        {
            var tables = SelectCommand.ReadTables();
            if (tables.Count == 0) return 0;
            dataTable.Merge(tables[0]);
            return tables[0].Rows.Count;
        }

        public void Dispose()
        {
        }
    }
}
