/*
 * Payment-related database calls built on PaymentExt objects and order ids. One method returns the
 * GetServiceForPennyDrop rows as a DataTable, and three read a single first cell as a string: a
 * payment status and a cart price with or without a promo code. PaymentInfoInsert records a
 * payment and reports the written-row count unless the procedure returns an error message. Scalar
 * reads go through Convert.ToString, so a missing row or NULL cell becomes an empty string. Every
 * method opens its own connection before the try and closes it in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Models;


namespace DataLayer
{
    public class Razorpay : BaseClass
    {
        public Razorpay()
        {

        }

        /// <summary>
        /// Runs GetServiceForPennyDrop with no parameters and returns all its rows; an empty result
        /// gives an empty table.
        /// </summary>
        public DataTable GetServiceForPennyDrop()
        {
            DataTable dtResult = new DataTable();
            var Conn = OpenConnection();
            try
            {

                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetServiceForPennyDrop]";
                SqlDataAdapter da = new SqlDataAdapter(command);
                da.Fill(dtResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return dtResult;
        }

        /// <summary>
        /// Returns the first cell from uspgetpaymentstaussp for OrderId as a string, or an empty
        /// string when no row or a NULL comes back.
        /// </summary>
        public string VerifyPaymentStatus(string OrderId)
        {
            string Result = string.Empty;
            var Conn = OpenConnection();
            try
            {

                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[uspgetpaymentstaussp]";
                command.Parameters.Add(new SqlParameter("@OrderId", OrderId));
                Result = Convert.ToString(command.ExecuteScalar());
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
        /// Looks up the price for the shopping cart identified by OrderIdBralaLin; empty string
        /// when no price is returned.
        /// </summary>
        public string GetShoppingCartbasedPrice(PaymentExt ObjPaymentExt)
        {
            var Conn = OpenConnection();
            string result = string.Empty;
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetShoppingCartbasedPrice]";
                // OrderIdBralaLin is sent as the ShoppingCartID, so the order id serves as the
                // cart key here.
                command.Parameters.Add(new SqlParameter("@ShoppingCartID", ObjPaymentExt.OrderIdBralaLin));
                result = Convert.ToString(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return result;
        }

        /// <summary>
        /// Writes one payment record and returns the affected-row count boxed as object. The count
        /// is replaced by 0 when the procedure returns a non-empty error message.
        /// </summary>
        public object PaymentInfoInsert(PaymentExt paymentRequestObject)
        {
            var Conn = OpenConnection();
            object result = 0;
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[InsertPaymentInformation]";
                command.Parameters.Add(new SqlParameter("@OrderId", paymentRequestObject.OrderIdBralaLin));
                command.Parameters.Add(new SqlParameter("@TransactionCode", paymentRequestObject.Ttype));
                command.Parameters.Add(new SqlParameter("@plan", paymentRequestObject.Prodid));
                command.Parameters.Add(new SqlParameter("@TransactionCurrency", paymentRequestObject.Txncurr));
                command.Parameters.Add(new SqlParameter("@ClientCode", paymentRequestObject.Clientcode));
                // The same mmp_Transaction value is sent twice, as MerchantTransactionID and as
                // mmp_Transaction.
                command.Parameters.Add(new SqlParameter("@MerchantTransactionID", paymentRequestObject.mmp_Transaction));
                command.Parameters.Add(new SqlParameter("@mmp_Transaction", paymentRequestObject.mmp_Transaction));
                command.Parameters.Add(new SqlParameter("@Custacc", paymentRequestObject.Custacc));
                command.Parameters.Add(new SqlParameter("@PGBankCode", paymentRequestObject.Bankid));
                // TransactionDate is this server's local clock at call time, not a value taken
                // from the payment request.
                command.Parameters.Add(new SqlParameter("@TransactionDate", DateTime.Now));
                command.Parameters.Add(new SqlParameter("@AtomTransactionId", paymentRequestObject.AtomTxnId));
                command.Parameters.Add(new SqlParameter("@f_code", paymentRequestObject.F_Code));
                command.Parameters.Add(new SqlParameter("@Amount", paymentRequestObject.Amt));
                command.Parameters.Add(new SqlParameter("@Surcharge", paymentRequestObject.Surcharge));
                command.Parameters.Add(new SqlParameter("@BankName", paymentRequestObject.BankName));
                command.Parameters.Add(new SqlParameter("@BankTransactionId", paymentRequestObject.BankTxnId));
                command.Parameters.Add(new SqlParameter("@AuthStatus", paymentRequestObject.AuthStatus));
                command.Parameters.Add(new SqlParameter("@TransactionStatus", paymentRequestObject.TransactionStatus));
                command.Parameters.Add(new SqlParameter("@TransactionMode", paymentRequestObject.TransactionMode));
                command.Parameters.Add(new SqlParameter("@TransactionMessage", paymentRequestObject.TransactionMessage));
                command.Parameters.Add(new SqlParameter("@ErrorMessage", null));
                // Indexing by Count - 1 relies on ErrorMessage being the last parameter added.
                // Adding another parameter after it would make these lines and the check below act
                // on that parameter instead.
                command.Parameters[command.Parameters.Count - 1].Direction = ParameterDirection.Output;
                // Variable-length output parameters need a Size before SqlClient will run the
                // command; 32000 caps the message length read back.
                command.Parameters[command.Parameters.Count - 1].Size = 32000;
                // The rows written; the output parameter is filled once the command has completed.
                result = command.ExecuteNonQuery();
                // A NULL message comes back as DBNull, whose ToString is empty, so the row count
                // stands. Any non-empty message overrides it; for example, a count of 1 together
                // with a message returns 0.
                if(!String.IsNullOrEmpty(command.Parameters[command.Parameters.Count - 1].Value.ToString()))
                {
                    result = 0;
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
            return result;
        }

        /// <summary>
        /// The price of the shopping cart identified by OrderIdBralaLin less the discount of the
        /// promo code in PromoCode; empty string when no price is returned.
        /// </summary>
        public string GetFeeAfterPromoCode(PaymentExt ObjPaymentExt)
        {
            var Conn = OpenConnection();
            string result = string.Empty;
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetFeeAfterPromoCode]";
                command.Parameters.Add(new SqlParameter("@ShoppingCartID", ObjPaymentExt.OrderIdBralaLin));
                // PromoCode is sent alongside the cart id, and the returned fee is read the same
                // way as in GetShoppingCartbasedPrice.
                command.Parameters.Add(new SqlParameter("@PromoCode", ObjPaymentExt.PromoCode));
                result = Convert.ToString(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return result;
        }
    }
}
