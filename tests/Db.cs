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

        /// <summary>A user, written through Users.createUser as the bulk user creation writes them.</summary>
        public static int User(int customerId, string userName, string email, string phone, int? supplierId = null) =>
            new DataLayer.Users().createUser(new Models.User { CustomerID = customerId, UserName = userName, Email = email, PhoneNumber = phone, SupplierID = supplierId });

        /// <summary>A product, written through Products.createProduct as the bulk product creation writes them.</summary>
        public static int Product(int? brandId = null) =>
            new DataLayer.Products().createProduct(new Models.Product { ProductIdManual = Unique("P"), Brand = brandId, ProductBulkUploadID = 1 }).Value;
    }
}
