// Stand-in for SQL Server's System.Data.SqlClient: runs a stored procedure on MariaDB as
// CALL name(...), matching parameters by name (a missing one is NULL), passing table-valued
// parameters as JSON text, and reading OUT parameters back into Output and ReturnValue ones.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MySqlConnector;
using Newtonsoft.Json;

namespace System.Data.SqlClient
{
    public class SqlCommand
    {
        private static readonly ConcurrentDictionary<string, List<string>> ProcedureParameters = new ConcurrentDictionary<string, List<string>>();
        private readonly SqlConnection connection;
        private List<SqlParameter> outParameters = new List<SqlParameter>();

        internal SqlCommand(SqlConnection connection)
        {
            this.connection = connection;
        }

        public CommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public int ExecuteNonQuery()
        {
            int affected = Build().ExecuteNonQuery();
            ReadOutParameters();
            return affected;
        }

        public object ExecuteScalar()
        {
            object value;
            using (var reader = Build().ExecuteReader())
            {
                value = reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
            }
            ReadOutParameters();
            return value;
        }

        /// <summary>
        /// Runs synchronously and returns a finished task, as ExecuteReaderAsync also does, unlike
        /// SqlClient, whose async methods do the I/O asynchronously.
        /// </summary>
        public Task<object> ExecuteScalarAsync() => Task.FromResult(ExecuteScalar());

        /// <summary>
        /// Output parameters are never read back after a reader here, while SqlClient fills them
        /// once the reader is closed.
        /// </summary>
        public SqlDataReader ExecuteReader() => new SqlDataReader(Build().ExecuteReader());

        public Task<SqlDataReader> ExecuteReaderAsync() => Task.FromResult(ExecuteReader());

        /// <summary>Reads every result set into a table, as SqlDataAdapter.Fill does, then reads OUT parameters.</summary>
        internal List<DataTable> ReadTables()
        {
            var tables = new List<DataTable>();
            using (var reader = Build().ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount == 0) continue;
                    var table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                    tables.Add(table);
                }
                while (reader.NextResult());
            }
            ReadOutParameters();
            return tables;
        }

        /// <summary>
        /// CommandType is never read, so even CommandType.Text is run as a CALL. SqlClient would
        /// instead run the text as a SQL batch.
        /// </summary>
        private MySqlCommand Build()
        {
            // The DataLayer runs stored procedures only.
            var command = connection.Inner.CreateCommand();
            string name = CommandText.Replace("[dbo].", "").Replace("dbo.", "").Replace("[", "").Replace("]", "");
            var given = Parameters.ToDictionary(p => p.Key);
            outParameters = new List<SqlParameter>();
            var arguments = new List<string>();
            // A given parameter that the procedure does not declare is dropped without error,
            // whereas SQL Server rejects the call.
            foreach (string parameterName in GetProcedureParameters(name))
            {
                if (given.TryGetValue(parameterName, out SqlParameter p) && p.Direction != ParameterDirection.Input)
                {
                    outParameters.Add(p);
                    arguments.Add("@out_" + parameterName);
                    command.CommandText += string.Format("SET @out_{0} = NULL; ", parameterName);
                }
                else if (p != null)
                {
                    arguments.Add("@in_" + parameterName);
                    command.Parameters.AddWithValue("@in_" + parameterName, ToDbValue(p));
                }
                else
                {
                    arguments.Add("NULL");
                }
            }
            command.CommandText += string.Format("CALL `{0}`({1})", name, string.Join(", ", arguments));
            return command;
        }

        private List<string> GetProcedureParameters(string name)
        {
            string key = connection.Inner.Database + "." + name.ToLowerInvariant();
            return ProcedureParameters.GetOrAdd(key, _ =>
            {
                var names = new List<string>();
                using (var command = connection.Inner.CreateCommand())
                {
                    command.CommandText = "SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION";
                    command.Parameters.AddWithValue("@name", name);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            names.Add(reader.GetString(0).ToLowerInvariant());
                    }
                }
                return names;
            });
        }

        private void ReadOutParameters()
        {
            if (outParameters.Count == 0) return;
            using (var command = connection.Inner.CreateCommand())
            {
                command.CommandText = "SELECT " + string.Join(", ", outParameters.Select(p => "@out_" + p.Key));
                using (var reader = command.ExecuteReader())
                {
                    reader.Read();
                    for (int i = 0; i < outParameters.Count; i++)
                    {
                        object value = reader.GetValue(i);
                        if (value != DBNull.Value && outParameters[i].SqlDbType == SqlDbType.Int)
                            value = Convert.ToInt32(value);
                        else if (value is byte[] bytes)
                            value = Text.Encoding.UTF8.GetString(bytes);
                        outParameters[i].Value = value;
                    }
                }
            }
        }

        private static object ToDbValue(SqlParameter p)
        {
            // A null Value is sent as NULL, unlike SqlClient, which treats a null Value as a
            // parameter not supplied.
            if (p.Value == null) return DBNull.Value;
            if (p.Value is DataTable table) return JsonConvert.SerializeObject(table);
            return p.Value;
        }
    }
}
