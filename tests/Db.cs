using System;
using System.Configuration;
using MySqlConnector;

namespace Tests
{
    /// <summary>Direct SQL for rows that nothing in the program writes, and for checking what it wrote.</summary>
    public static class Db
    {
        public static object Scalar(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["DBConnection"].ConnectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                object result = command.ExecuteScalar();
                return result == DBNull.Value ? null : result;
            }
        }

        /// <summary>Runs an INSERT and returns the new row's id.</summary>
        public static int Insert(string sql, params object[] values) => Convert.ToInt32(Scalar(sql + "; SELECT LAST_INSERT_ID()", values));

        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);

        public static int Customer(string name, string domain) =>
            Insert("INSERT INTO Customers (Name, CompanyName, DomainName) VALUES (@p0, @p0, @p1)", name, domain);

        public static int User(int customerId, string userName, string email, string phone) =>
            Insert("INSERT INTO Users (CustomerID, UserName, Email, PhoneNumber) VALUES (@p0, @p1, @p2, @p3)", customerId, userName, email, phone);
    }
}
