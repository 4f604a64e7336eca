/*
 * Checks and creates users of a customer's shop through stored procedures. Both methods follow the
 * same path: OpenConnection, a command of CommandType.StoredProcedure with named parameters,
 * ExecuteScalar, then CloseConnection in a finally block. The scalar becomes an int through
 * Convert.ToInt32, so a procedure that returns no row reads as 0. Each call opens and hands back
 * its own connection, and no state is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Models;

namespace DataLayer
{
    public class Users : BaseClass
    {
        public Users()
        {

        }

        /// <summary>
        /// True when no user of that customer (web shop) has the user name yet.
        /// </summary>
        public bool isUsernameCustomerPairUnique(string UserName, int CustomerID)
        {
            // Starts false, but a failed call throws rather than returning it, so false is
            // returned only for a count other than zero.
            bool Result = false;
            // Opened before the try, so if opening fails there is no connection and
            // CloseConnection is never reached.
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[IsUsernameCustomerPairUnique]";
                // Names are given without '@'. For a stored procedure the parameters are bound by
                // name, so the order of the Add calls does not matter.
                command.Parameters.Add(new SqlParameter("UserName", UserName));
                command.Parameters.Add(new SqlParameter("CustomerID", CustomerID));
                // The first value is read as the number of users with that name in that shop. 0
                // gives true and 1 or more gives false. No row gives null, which Convert.ToInt32
                // turns into 0, so that also reads as unique. A DBNull value makes Convert.ToInt32
                // throw InvalidCastException.
                Result = Convert.ToInt32(command.ExecuteScalar()) == 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the connection is handed back even when the
                // procedure or the conversion throws.
                CloseConnection(Conn);
            }
            return Result;
        }

        /// <summary>
        /// Stores the user and, when a campaign is given, its reward points on that campaign.
        /// Returns the new user id.
        /// </summary>
        public int createUser(User user)
        {
            // Stays 0 unless the procedure returns a value; a failed call throws instead of
            // returning it.
            int Result = 0;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[CreateUser]";
                command.Parameters.Add(new SqlParameter("CustomerID", user.CustomerID));
                command.Parameters.Add(new SqlParameter("UserName", user.UserName));
                command.Parameters.Add(new SqlParameter("Name", user.Name));
                command.Parameters.Add(new SqlParameter("FirstName", user.FirstName));
                command.Parameters.Add(new SqlParameter("LastName", user.LastName));
                command.Parameters.Add(new SqlParameter("Password", user.Password));
                command.Parameters.Add(new SqlParameter("Department", user.Department));
                command.Parameters.Add(new SqlParameter("JobPosition", user.JobPosition));
                command.Parameters.Add(new SqlParameter("RoleCode", user.RoleCode));
                command.Parameters.Add(new SqlParameter("WorkSite", user.WorkSite));
                command.Parameters.Add(new SqlParameter("CurrencyID", user.CurrencyID));
                command.Parameters.Add(new SqlParameter("LanguageID", user.LanguageID));
                command.Parameters.Add(new SqlParameter("CompanyName", user.CompanyName));
                command.Parameters.Add(new SqlParameter("PhoneNumber", user.PhoneNumber));
                command.Parameters.Add(new SqlParameter("Email", user.Email));
                command.Parameters.Add(new SqlParameter("EmailForInvoices", user.EmailForInvoices));
                command.Parameters.Add(new SqlParameter("Address", user.Address));
                command.Parameters.Add(new SqlParameter("Address2", user.Address2));
                command.Parameters.Add(new SqlParameter("Address3", user.Address3));
                command.Parameters.Add(new SqlParameter("City", user.City));
                command.Parameters.Add(new SqlParameter("PostalCode", user.PostalCode));
                command.Parameters.Add(new SqlParameter("Country", user.Country));
                command.Parameters.Add(new SqlParameter("isSameAsInvoiceAddress", user.isSameAsInvoiceAddress));
                command.Parameters.Add(new SqlParameter("DeliveryCompanyName", user.DeliveryCompanyName));
                command.Parameters.Add(new SqlParameter("DeliveryPhoneNumber", user.DeliveryPhoneNumber));
                command.Parameters.Add(new SqlParameter("DeliveryAddress", user.DeliveryAddress));
                command.Parameters.Add(new SqlParameter("DeliveryAddress2", user.DeliveryAddress2));
                command.Parameters.Add(new SqlParameter("DeliveryAddress3", user.DeliveryAddress3));
                command.Parameters.Add(new SqlParameter("DeliveryCity", user.DeliveryCity));
                command.Parameters.Add(new SqlParameter("DeliveryCountry", user.DeliveryCountry));
                command.Parameters.Add(new SqlParameter("DeliveryEmail", user.DeliveryEmail));
                command.Parameters.Add(new SqlParameter("DeliveryContactPerson", user.DeliveryContactPerson));
                command.Parameters.Add(new SqlParameter("DeliveryPostalCode", user.DeliveryPostalCode));
                command.Parameters.Add(new SqlParameter("DeliveryInstructions", user.DeliveryInstructions));
                command.Parameters.Add(new SqlParameter("VAT", user.VAT));
                command.Parameters.Add(new SqlParameter("PanNumer", user.PanNumer));
                command.Parameters.Add(new SqlParameter("Comment", user.Comment));
                command.Parameters.Add(new SqlParameter("IsRequireUsersApproved", user.IsRequireUsersApproved));
                command.Parameters.Add(new SqlParameter("isDeleted", user.isDeleted));
                command.Parameters.Add(new SqlParameter("PaymentByCard", user.PaymentByCard));
                command.Parameters.Add(new SqlParameter("PaymentByInvoice", user.PaymentByInvoice));
                command.Parameters.Add(new SqlParameter("DiscountPercentage", user.DiscountPercentage));
                command.Parameters.Add(new SqlParameter("EANNumber", user.EANNumber));
                command.Parameters.Add(new SqlParameter("FirstLogin", user.FirstLogin));
                command.Parameters.Add(new SqlParameter("UserType", user.UserType));
                command.Parameters.Add(new SqlParameter("DomainName", user.DomainName));
                command.Parameters.Add(new SqlParameter("SupplierID", user.SupplierID));
                command.Parameters.Add(new SqlParameter("UndersupplierID", user.UndersupplierID));
                command.Parameters.Add(new SqlParameter("KYCStatus", user.KYCStatus));
                // The reward points and campaign go in the same procedure call as the user, with
                // no separate call for them. In the V1 upload test, a row with 250 points must
                // show 250 as the balance on that campaign.
                command.Parameters.Add(new SqlParameter("RewardPoints", user.RewardPoints));
                command.Parameters.Add(new SqlParameter("CampaignId", user.CampaignId));
                // The first value is read as the new user id. A procedure that returns no row
                // gives null, which Convert.ToInt32 turns into 0, so callers get 0 rather than an
                // error.
                Result = Convert.ToInt32(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return Result;
        }
    }
}
