// Stand-in for SQL Server's System.Data.SqlClient: a parameter as the DataLayer builds it.
using System.Collections.Generic;
using System.Data;

namespace System.Data.SqlClient
{
    public class SqlParameter
    {
        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
        public SqlDbType SqlDbType { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        /// <summary>
        /// Size is stored but nothing reads it, while SqlClient uses it to size variable-length
        /// Output values.
        /// </summary>
        public int Size { get; set; }

        /// <summary>The procedure's parameter name: without '@', lower case for matching.</summary>
        internal string Key => ParameterName.TrimStart('@').ToLowerInvariant();
    }

    public class SqlParameterCollection : List<SqlParameter>
    {
        public new SqlParameter Add(SqlParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }

        public SqlParameter Add(string parameterName, SqlDbType dbType) => Add(new SqlParameter(parameterName, dbType));

        public SqlParameter AddWithValue(string parameterName, object value) => Add(new SqlParameter(parameterName, value));
    }
}
