/*
 * Payment data holders. PaymentExt gathers the fields of a gateway transaction, PaymentRequest
 * pairs an order id with a Razorpay payment id, and PaymentResponse reports the outcome.
 */
namespace Models
{
    public class PaymentExt
    {
        public string OrderIdBralaLin { get; set; }
        public string PromoCode { get; set; }
        public string Ttype { get; set; }
        public string Prodid { get; set; }
        public string Txncurr { get; set; }
        public string Clientcode { get; set; }
        public string mmp_Transaction { get; set; }
        public string Custacc { get; set; }
        public string Bankid { get; set; }
        public string AtomTxnId { get; set; }
        public string F_Code { get; set; }
        /// <summary>
        /// Amt and Surcharge are the only nullable decimals here, so an absent amount stays null
        /// rather than 0; every other field, the statuses included, is kept as text.
        /// </summary>
        public decimal? Amt { get; set; }
        public decimal? Surcharge { get; set; }
        public string BankName { get; set; }
        public string BankTxnId { get; set; }
        public string AuthStatus { get; set; }
        public string TransactionStatus { get; set; }
        public string TransactionMode { get; set; }
        public string TransactionMessage { get; set; }
        public string Txnid { get; set; }
    }

    public class PaymentRequest
    {
        public string OrderId { get; set; }
        public string Razorpay_PaymentId { get; set; }
    }

    public class PaymentResponse
    {
        /// <summary>
        /// Separate success and error texts sit beside IsSuccess, so the message that matches the
        /// flag can be read without parsing.
        /// </summary>
        public bool IsSuccess { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class Order
    {
    }
}
