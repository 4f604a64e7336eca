/*
 * Tests the payment endpoints, both over HTTP through Host.Client and by calling PaymentController
 * directly. Carts, promo codes and penny-drop services are written with Db. Razorpay payments are
 * registered with Payment.Add from Digifin.Razorpay, and the controller then captures and records
 * them. Results are checked through the responses and through PaymentInformation rows, matched by
 * OrderId or ClientCode.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Digifin.Razorpay;
using Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebService.Controllers;
using Xunit;

namespace Tests
{
    public class PaymentTests
    {
        /// <summary>
        /// Posts the body as JSON and returns the raw response text. If the status is not a
        /// success, the test fails with that text as its message.
        /// </summary>
        private static async Task<string> Post(string path, object body)
        {
            var response = await Host.Client.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
            string text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, text);
            return text;
        }

        /// <summary>
        /// Inserts one cart row per item under a new cart id and returns that id.
        /// </summary>
        private static string Cart(params (int quantity, decimal price)[] items)
        {
            string cartId = Db.Unique("cart");
            foreach (var item in items)
                Db.Insert("INSERT INTO ShoppingCartItems (ShoppingCartID, Quantity, UnitPrice) VALUES (@p0, @p1, @p2)", cartId, item.quantity, item.price);
            return cartId;
        }

        /// <summary>
        /// Registers an authorized payment whose notes carry the order id as ReferenceNumber. It
        /// gets both a card id and a UPI transaction id built from the payment id, so a test can
        /// see which one the controller records.
        /// </summary>
        private static void Authorize(string paymentId, string orderId, string method, long amount)
        {
            Payment.Add(JObject.FromObject(new
            {
                id = paymentId, status = "authorized", method, amount, card_id = "card_" + paymentId,
                notes = new { ReferenceNumber = orderId }, acquirer_data = new { upi_transaction_id = "upi_" + paymentId }
            }));
        }

        [Fact]
        public async Task GetPaymentResponse_answers_an_empty_response()
        {
            var response = await Host.Client.GetAsync("api/1/Payment/GetPaymentResponse?ReferenceNumber=R1");
            string body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, body);
            // The body is matched as text, so the serialized key must be exactly IsSuccess, with a
            // lowercase false.
            Assert.Contains("\"IsSuccess\":false", body);
        }

        [Fact]
        public async Task A_posted_payment_is_recorded_and_its_status_verified()
        {
            string orderId = Db.Unique("order");
            string body = await Post("api/1/Payment/PaymentInfoInsert", new PaymentExt { OrderIdBralaLin = orderId, mmp_Transaction = Db.Unique("tx"), Amt = 250.5m, F_Code = "Ok", BankName = "Bank" });

            Assert.True(JObject.Parse(body)["IsSuccess"].Value<bool>(), body);
            Assert.Equal(250.5m, Convert.ToDecimal(Db.Scalar("SELECT Amount FROM PaymentInformation WHERE OrderId = @p0", orderId)));
            // The status comes back as a JSON string, which is why it is quoted.
            Assert.Equal("\"Ok\"", await Host.Client.GetStringAsync("api/1/Payment/VerifyPaymentStatus?ReferenceNumber=" + orderId));
        }

        [Fact]
        public async Task The_cart_price_and_the_fee_after_a_promo_code_come_from_the_cart()
        {
            string cartId = Cart((2, 100m), (1, 50.5m));
            string promo = Db.Unique("PROMO");
            Db.Scalar("INSERT INTO PromoCodes (PromoCode, DiscountPercentage) VALUES (@p0, 10)", promo);

            // 2 × 100 + 1 × 50.5 = 250.50.
            Assert.Equal("\"250.50\"", await Post("api/1/Payment/GetShoppingCartbasedPrice", new PaymentExt { OrderIdBralaLin = cartId }));
            // 10% off 250.50 is 225.45. An unknown code leaves the price at 250.50.
            Assert.Equal("\"225.45\"", await Post("api/1/Payment/GetFeeAfterPromoCode", new PaymentExt { OrderIdBralaLin = cartId, PromoCode = promo }));
            Assert.Equal("\"250.50\"", await Post("api/1/Payment/GetFeeAfterPromoCode", new PaymentExt { OrderIdBralaLin = cartId, PromoCode = "UNKNOWN" }));
        }

        [Fact]
        public void An_insert_the_procedure_refuses_is_not_a_success()
        {
            var payment = new PaymentExt { OrderIdBralaLin = Db.Unique("order"), mmp_Transaction = Db.Unique("tx") };
            // The first insert succeeds. The same order and transaction sent again is refused with
            // IsSuccess false and no error message.
            Assert.True(new PaymentController().PaymentInfoInsert(payment).IsSuccess);

            PaymentResponse again = new PaymentController().PaymentInfoInsert(payment);
            Assert.False(again.IsSuccess);
            Assert.Null(again.ErrorMessage);
        }

        [Fact]
        public void An_authorized_payment_is_captured_and_recorded()
        {
            string orderId = Db.Unique("order"), paymentId = Db.Unique("pay_");
            // The method is upi, so the recorded bank transaction id is the UPI one.
            Authorize(paymentId, orderId, "upi", 49900);

            PaymentResponse response = new PaymentController().RazorpayPostPayment(new PaymentRequest { OrderId = orderId, Razorpay_PaymentId = paymentId });

            Assert.True(response.IsSuccess);
            // After the call, the registered payment's status is captured.
            Assert.Equal("captured", (string)new RazorpayClient("k", "s").Payment.Fetch(paymentId).Attributes["status"]);
            Assert.Equal("upi_" + paymentId, Db.Scalar("SELECT BankTransactionId FROM PaymentInformation WHERE ClientCode = @p0", orderId));
            Assert.Equal(orderId, Db.Scalar("SELECT OrderId FROM PaymentInformation WHERE ClientCode = @p0", orderId));
            // VerifyPaymentStatus answers "t" once the payment is recorded.
            Assert.Equal("t", new PaymentController().VerifyPaymentStatus(orderId));
        }

        [Fact]
        public void No_payment_or_another_orders_payment_records_nothing_and_a_capture_that_cannot_be_recorded_is_an_error()
        {
            string orderId = Db.Unique("order"), paymentId = Db.Unique("pay_"), unrecorded = Db.Unique("pay_");
            // This payment's notes name another order.
            Authorize(paymentId, "another-order", "card", 100);
            // This payment has neither a card id nor acquirer data.
            Payment.Add(JObject.FromObject(new { id = unrecorded, status = "authorized", method = "upi", amount = 100, notes = new { ReferenceNumber = orderId } }));

            // A payment id that was never registered fails.
            Assert.False(new PaymentController().RazorpayPostPayment(new PaymentRequest { OrderId = orderId, Razorpay_PaymentId = Db.Unique("pay_") }).IsSuccess);
            Assert.False(new PaymentController().RazorpayPostPayment(new PaymentRequest { OrderId = orderId, Razorpay_PaymentId = paymentId }).IsSuccess);
            PaymentResponse failed = new PaymentController().RazorpayPostPayment(new PaymentRequest { OrderId = orderId, Razorpay_PaymentId = unrecorded });
            // The payment that cannot be recorded fails with the administrator message.
            Assert.Equal((false, "Error in Application. Please contact Administrator"), (failed.IsSuccess, failed.ErrorMessage));
            // COUNT(*) comes back as a long, hence 0L. None of the three attempts wrote a row.
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM PaymentInformation WHERE ClientCode = @p0", orderId));
        }

        [Fact]
        public void Reconciling_captures_and_records_the_authorized_payments()
        {
            string orderId = Db.Unique("order"), paymentId = Db.Unique("pay_");
            Authorize(paymentId, orderId, "card", 1500);

            // RazorPayFetchPayment returns the payments it fetched, including this authorized one,
            // and records them as it goes.
            Assert.Contains(new PaymentController().RazorPayFetchPayment(), p => (string)p.Attributes["id"] == paymentId);

            // For method card, the recorded bank transaction id is the card id.
            Assert.Equal("card_" + paymentId, Db.Scalar("SELECT BankTransactionId FROM PaymentInformation WHERE ClientCode = @p0", orderId));
            Assert.Equal("t", new PaymentController().VerifyPaymentStatus(orderId));
        }

        [Fact]
        public void Penny_drop_services_are_the_active_settings_rows()
        {
            string name = Db.Unique("service");
            Db.Insert("INSERT INTO PennyDropServices (ServiceName, ServiceURL) VALUES (@p0, 'http://127.0.0.1/verify')", name);
            // The second row is switched off and must not be listed. The first row leaves IsActive
            // unset and is expected in the list.
            Db.Insert("INSERT INTO PennyDropServices (ServiceName, IsActive) VALUES (@p0, FALSE)", name + "-off");

            DataTable services = new DataLayer.Razorpay().GetServiceForPennyDrop();
            Assert.Contains(services.Rows.Cast<DataRow>(), r => (string)r["ServiceName"] == name);
            Assert.DoesNotContain(services.Rows.Cast<DataRow>(), r => (string)r["ServiceName"] == name + "-off");
        }

        [Fact]
        public void Trace_ids_and_timestamps_have_their_promised_form()
        {
            // A trace id is nine uppercase letters or digits.
            Assert.Matches("^[A-Z0-9]{9}$", PaymentController.generateTraceId());
            string timestamp = PaymentController.generateTimestamp();
            Assert.Matches("^[0-9]{14}$", timestamp);
            // The timestamp parses as yyyyMMddHHmmss in local time and lies within one minute of
            // now.
            Assert.InRange(DateTime.ParseExact(timestamp, "yyyyMMddHHmmss", null), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }
    }
}
