// Stand-in for SQL Server's System.Data.SqlClient (not to be had here): only the members the
// DataLayer calls, handing on to MySqlConnector against MariaDB.
using System.Data;
using MySqlConnector;

namespace System.Data.SqlClient
{
    public class SqlConnection : IDisposable
    {
        internal readonly MySqlConnection Inner;

        public SqlConnection(string connectionString)
        {
            Inner = new MySqlConnection(new MySqlConnectionStringBuilder(connectionString) { AllowUserVariables = true }.ConnectionString);
        }

        public ConnectionState State => Inner.State;

        public void Open() => Inner.Open();

        public void Close() => Inner.Close();

        public void Dispose() => Inner.Dispose();

        public SqlCommand CreateCommand() => new SqlCommand(this);
    }
}
