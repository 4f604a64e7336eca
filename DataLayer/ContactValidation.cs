/*
 * Stores and checks one-time passcodes for email and mobile contacts, and looks up user and
 * contact details. Each method runs one stored procedure on a connection from OpenConnection and
 * hands that connection to CloseConnection in a finally block. The Update…OTP methods write a code
 * against a UserId or, for sign-up, a UserName, and report success from the affected-row count.
 * The Validate…OTP methods send the same contact, code and key, and report success when the
 * procedure's scalar count is positive. The remaining methods return DataTables or strings for
 * callers to interpret, and no instance state is shared between calls.
 */
using Models;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace DataLayer
{
    public class ContactValidation : BaseClass
    {

        /// <summary>
        /// Sends Email, OTP and UserId to AddEmailOTP. OTP travels as an int, so a code typed as
        /// 012345 arrives as 12345 and is checked the same way by ValidateEmailOTP.
        /// </summary>
        public bool UpdateEmailOTP(string Email, int OTP, int UserId)
        {
            bool Result = false;
            // The connection is opened before the try, so if OpenConnection itself throws, the
            // exception propagates and CloseConnection is not reached.
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[AddEmailOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Email", Email));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserId", UserId));
                // ExecuteNonQuery returns the affected-row count, or -1 when the procedure turns
                // row counting off. Result is therefore true only when at least one row is
                // reported written; 0 and -1 both give false.
                Result = command.ExecuteNonQuery() > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on the rethrow path alike, so the connection taken above is
                // handed back either way.
                CloseConnection(Conn);
            }
            return Result;
        }
        /// <summary>
        /// Mobile counterpart of UpdateEmailOTP: same parameters and row-count result, written
        /// through AddMobileOTP.
        /// </summary>
        public bool UpdateMobileOTP(string Mobile, int OTP, int UserId)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[AddMobileOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Mobile", Mobile));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserId", UserId));
                Result = command.ExecuteNonQuery() > 0;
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

        /// <summary>
        /// Like UpdateMobileOTP, but login codes go through AddMobileLoginOTP rather than the
        /// contact-code procedure.
        /// </summary>
        public bool UpdateMobileLoginOTP(string Mobile, int OTP, int UserId)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[AddMobileLoginOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Mobile", Mobile));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserId", UserId));
                Result = command.ExecuteNonQuery() > 0;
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
        /// <summary>
        /// Email counterpart of UpdateMobileLoginOTP through AddEmailLoginOTP; true only when a
        /// positive row count comes back.
        /// </summary>
        public bool UpdateEmailLoginOTP(string Email, int OTP, int UserId)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[AddEmailLoginOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Email", Email));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserId", UserId));
                Result = command.ExecuteNonQuery() > 0;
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
        /// <summary>
        /// Sign-up variant keyed by UserName instead of UserId, written through AddSignUpEmailOTP.
        /// </summary>
        public bool UpdateSignUpEmailOTP(string Email, int OTP, string UserName)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[AddSignUpEmailOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Email", Email));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserName", UserName));
                Result = command.ExecuteNonQuery() > 0;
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
        /// <summary>
        /// Mobile sign-up variant through AddSignUpMobileOTP; callers must use the method name
        /// exactly as spelled here.
        /// </summary>
        public bool UpdateSignUpMobilelOTP(string Mobile, int OTP, string UserName)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[AddSignUpMobileOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Mobile", Mobile));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserName", UserName));
                Result = command.ExecuteNonQuery() > 0;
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
        /// <summary>
        /// Checks a code through ValidateEmailOTP, reading the first column of the first row as a
        /// match count rather than a row-change total.
        /// </summary>
        public bool ValidateEmailOTP(string Email, int OTP, int UserId)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[ValidateEmailOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Email", Email));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserId", UserId));
                // ExecuteScalar returns null when the procedure yields no rows, and the next line
                // maps that to 0.
                object count = command.ExecuteScalar();
                // The first cell is converted to a short and widened to int. For example, a cell
                // of 1 gives output 1 and Result true, while 0 or no row gives false.
                int output = count == null ? 0 : Convert.ToInt16(count);
                Result = output > 0;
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
        /// <summary>
        /// Mobile counterpart of ValidateEmailOTP through ValidateMobileOTP, with the same
        /// no-row-means-zero and positive-count rule.
        /// </summary>
        public bool ValidateMobileOTP(string Mobile, int OTP, int UserId)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[ValidateMobileOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Mobile", Mobile));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserId", UserId));
                object count = command.ExecuteScalar();
                int output = count == null ? 0 : Convert.ToInt16(count);
                Result = output > 0;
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
        /// <summary>
        /// Sign-up check keyed by UserName. It sends the same Email, OTP and UserName triple that
        /// UpdateSignUpEmailOTP writes.
        /// </summary>
        public bool ValidateSignUpEmailOTP(string Email, int OTP, string UserName)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[ValidateSignUpEmailOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Email", Email));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserName", UserName));
                object count = command.ExecuteScalar();
                int output = count == null ? 0 : Convert.ToInt16(count);
                Result = output > 0;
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
        /// <summary>
        /// Mobile sign-up check through ValidateSignUpMobileOTP; true only for a positive scalar
        /// count.
        /// </summary>
        public bool ValidateSignUpMobileOTP(string Mobile, int OTP, string UserName)
        {
            bool Result = false;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[ValidateSignUpMobileOTP]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Mobile", Mobile));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("OTP", OTP));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserName", UserName));
                object count = command.ExecuteScalar();
                int output = count == null ? 0 : Convert.ToInt16(count);
                Result = output > 0;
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
       

        /// <summary>
        /// Copies every row GetContact returns for UserName into a DataTable. An unknown user gives
        /// an empty table, not null, because Result is created before the query runs.
        /// </summary>
        public DataTable GetContactDetails(string UserName)
        {
            var Conn = OpenConnection();
            DataTable Result = new DataTable();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetContact]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserName", UserName));

                // The adapter is disposed as soon as Fill has copied the result rows into Result.
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    adapter.Fill(Result);
                }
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
        /// <summary>
        /// Reads a single name through GetCustomerName. When UserId has no value, the parameter
        /// carries a null Value, which SqlClient treats as not supplied.
        /// </summary>
        public async Task<string> GetCustomerName(int? UserId)
        {
            string Result = String.Empty;
            var connection = OpenConnection();
            try
            {
                var command = connection.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetCustomerName]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserId", UserId));
                // Only the query is awaited; the connection was opened synchronously above, and
                // the finally block runs after the await completes.
                var ResultObj = await command.ExecuteScalarAsync();
                // ResultObj is null when the procedure returns no row; Convert.ToString maps it
                // to an empty string.
                Result = Convert.ToString(ResultObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(connection);
            }
            // Convert.ToString also maps a DBNull cell to an empty string, so the caller cannot
            // tell a missing row from a NULL name.
            return Result;
        }
        /// <summary>
        /// Same as GetCustomerName but looked up by UserName; an unknown user gives an empty string.
        /// </summary>
        public async Task<string> GetCustomerNameByUserName(string UserName)
        {
            string Result = String.Empty;
            var connection = OpenConnection();
            try
            {
                var command = connection.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetCustomerNameByUserName]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("UserName", UserName));
               var ResultObj = await command.ExecuteScalarAsync();
                Result = Convert.ToString(ResultObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(connection);
            }
            return Result;
        }
        /// <summary>
        /// Copies the rows GetUserNamebyEmailLogin returns for Email into a DataTable; an email
        /// with no match gives an empty table.
        /// </summary>
        public DataTable getUserNamebyEmailLogin(string Email)
        {
            DataTable Result = new DataTable();
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetUserNamebyEmailLogin]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Email", Email));

                SqlDataAdapter adapter = new SqlDataAdapter(command);
                adapter.Fill(Result);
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
        /// <summary>
        /// Sends both Mobile and Domain to GetUserNamebyMobileLogin and copies every returned row
        /// into the table; with no match the table stays empty.
        /// </summary>
        public DataTable getUserNamebyMobileLogin(string Mobile, string Domain)
        {
            DataTable Result = new DataTable();
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetUserNamebyMobileLogin]";
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Mobile", Mobile));
                command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Domain", Domain));
                SqlDataAdapter adapter = new SqlDataAdapter(command);
                adapter.Fill(Result);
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
