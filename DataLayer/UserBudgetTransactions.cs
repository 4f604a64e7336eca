/*
 * Reads and writes a user's budget transactions through two stored procedures, using the
 * OpenConnection and CloseConnection helpers from BaseClass. getUserBudgetTransactions fills a
 * DataSet and hands it to ProcessUserBudgetTransactionsDataSet, which turns each row of the named
 * table into a UserBudgetTransaction. insertUserBudgetTransactions sends one transaction's fields
 * as parameters and turns the procedure's return code into a message string. Each database method
 * opens its own connection and closes it in a finally block, even when an exception propagates.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using Models;

namespace DataLayer
{
    public class UserBudgetTransactions: BaseClass
    {
        public UserBudgetTransactions()
        { }

        /// <summary>
        /// Returns an empty list when the procedure yields no rows, and rethrows any error after
        /// the connection is closed.
        /// </summary>
        public List<UserBudgetTransaction> getUserBudgetTransactions(int UserID)
        {
            List<UserBudgetTransaction> lstUserbudgetTransaction = new List<UserBudgetTransaction>();
            DataSet ds = new DataSet();

            SqlConnection conn = OpenConnection();
            try
            {

                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[UserBudgetTransactions_Get]";
                cmd.Parameters.Add(new SqlParameter("UserID", UserID));

                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;

                // The adapter names its first result table "Table". This mapping renames it to
                // "UserBudgetsTransactions", the name ProcessUserBudgetTransactionsDataSet looks
                // up. Without it, that lookup finds no table and reading its rows throws.
                da.TableMappings.Add("Table", "UserBudgetsTransactions");
                da.Fill(ds);

                lstUserbudgetTransaction = ProcessUserBudgetTransactionsDataSet(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }


            return lstUserbudgetTransaction;

        }

        /// <summary>
        /// Each column is cast directly, so a DBNull in any column but Spent throws
        /// InvalidCastException. A DBNull in Spent becomes an empty string through ToString.
        /// </summary>
        public List<UserBudgetTransaction> ProcessUserBudgetTransactionsDataSet(DataSet ds)
        {
            List<UserBudgetTransaction> lstUserBudget = new List<UserBudgetTransaction>();

            UserBudgetTransaction userBudget;

            foreach (DataRow dr in ds.Tables["UserBudgetsTransactions"].Rows)
            {
                userBudget = new UserBudgetTransaction()
                {
                    UserTransactionID = (int)dr["UserTransactionID"],
                    UserID = (int)dr["UserID"],
                    CurrencyID = (int)dr["CurrencyID"],
                    AmountCredit = (decimal)dr["AmountCredit"],
                    TransactionDate = (DateTime)dr["TransactionDate"],
                    Spent = dr["Spent"].ToString(),
                    AssignedUserID = (int)dr["AssignedUserID"],
                    IsActive = (bool)dr["IsActive"],
                    Balance = (decimal)dr["Balance"],
                    AmountDebit = (decimal)dr["AmountDebit"]

                };
                lstUserBudget.Add(userBudget);
            }


            return lstUserBudget;

        }

        public string insertUserBudgetTransactions(UserBudgetTransaction userBudgetTransaction)
        {
            // A null transaction returns null without opening a connection.
            if (userBudgetTransaction == null) return null;

            int returnVal = 0;
            string returnstr = string.Empty;

            SqlConnection conn = OpenConnection();
            try
            {

                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[InsertUserBudgetTransaction]";


                cmd.Parameters.Add(new SqlParameter("UserID", userBudgetTransaction.UserID));
                cmd.Parameters.Add(new SqlParameter("CurrencyID", userBudgetTransaction.CurrencyID));
                cmd.Parameters.Add(new SqlParameter("AmountCredit", userBudgetTransaction.AmountCredit));
                // TransactionDate must hold a value here, or .Value throws before the command
                // runs. The finally block still closes the connection.
                cmd.Parameters.Add(new SqlParameter("TransactionDate", userBudgetTransaction.TransactionDate.Value));
                cmd.Parameters.Add(new SqlParameter("Spent", userBudgetTransaction.Spent));
                cmd.Parameters.Add(new SqlParameter("AssignedUserID", userBudgetTransaction.AssignedUserID));
                cmd.Parameters.Add(new SqlParameter("IsActive", userBudgetTransaction.IsActive));
                cmd.Parameters.Add(new SqlParameter("Balance", userBudgetTransaction.Balance));
                cmd.Parameters.Add(new SqlParameter("AmountDebit", userBudgetTransaction.AmountDebit));

                // This parameter receives the procedure's RETURN code, which is readable only
                // after ExecuteNonQuery completes.
                SqlParameter returnParam = cmd.Parameters.Add("@ReturnVal", SqlDbType.Int);
                returnParam.Direction = ParameterDirection.ReturnValue;

                cmd.ExecuteNonQuery();
                returnVal = (int)returnParam.Value;

            }
            catch (Exception ex)
            {
                returnstr = ex.Message;
                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }


            // Only a return code of 0 yields the success message. Any other code, such as 1,
            // returns the empty string set at the start.
            if (returnVal == 0)
            {
                returnstr = "User BudgetTrancation successfully Saved.";
            }
            return returnstr;

        }
    }
}
