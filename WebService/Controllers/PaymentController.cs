/*
 * Exposes Web API endpoints that record card and UPI payments taken through the Razorpay client
 * and ask the DataLayer.Razorpay class for promo-code and cart prices. RazorpayPostPayment fetches
 * a payment, checks that it is authorized and tagged with the caller's order, captures its full
 * amount, maps the captured attributes onto a PaymentExt, and stores it through PaymentInfoInsert.
 * RazorPayFetchPayment sweeps the last 45 minutes of payments page by page and sends each
 * authorized one through RazorpayPostPayment. The only state shared between methods is the
 * Razorpay key and secret, read from app settings.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Digifin.Razorpay;
using Models;
using DataLayer;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using Microsoft.CSharp.RuntimeBinder;
using System.Data;
using WebService.Utils;
using log4net;
using System.Configuration;
using log4net.Config;
using System.Text;

namespace WebService.Controllers
{
    public class PaymentController : BaseController<Order>
    {
        /// <summary>
        /// The key and secret are read from AppSettings each time a controller is built; a missing
        /// key gives null, so ToString throws and the controller cannot be constructed.
        /// </summary>
        private string RazorPayKey = ConfigurationManager.AppSettings["RazorPayKey"].ToString();
        private string RazorPaySecret = ConfigurationManager.AppSettings["RazorPaySecret"].ToString();
        private static string DIYFinalURL = ConfigurationManager.AppSettings["DIYFinalURL"].ToString();

        /// <summary>
        /// Returns a new, unfilled PaymentResponse; ReferenceNumber is not read.
        /// </summary>
        [HttpGet]
        public PaymentResponse GetPaymentResponse(string ReferenceNumber)
        {
            PaymentResponse pr = new PaymentResponse();

            return pr;
        }

        /// <summary>
        /// Succeeds only when the data layer returns a non-null value that converts to an Int16
        /// greater than zero. A null return sets only ErrorMessage. A thrown exception, including
        /// one from the conversion, is logged to two logs, and the response comes back with its
        /// default values.
        /// </summary>
        [HttpPost]
        [Route("api/{language_id}/Payment/PaymentInfoInsert")]
        public PaymentResponse PaymentInfoInsert([FromBody] PaymentExt req)
        {
            PaymentResponse resp = new PaymentResponse();
            try
            {
                object i_RetVal = new DataLayer.Razorpay().PaymentInfoInsert(req);
                if (i_RetVal != null)
                {
                    if (Convert.ToInt16(i_RetVal) > 0)
                    {
                        resp.IsSuccess = true;
                        resp.SuccessMessage = "Successfully inserted.";
                    }
                    else
                    {
                        resp.IsSuccess = false;
                        CommonUtils.Log4NetWriteInformation("PaymentController::PaymentInfoInsert::  --> : ReferenceNumber " + req.OrderIdBralaLin + "  _  Else condition Payment insert failed ", "PelviLinAPIRequestProcess");

                    }
                }
                else
                {
                    resp.ErrorMessage = "Error in Application. Please contact Administrator";
                    CommonUtils.Log4NetWriteInformation("PaymentController::PaymentInfoInsert::  --> : ReferenceNumber " + req.OrderIdBralaLin + "  _ Obje else condition Error in Application. Please contact Administrator", "PelviLinAPIRequestProcess");

                }
            }
            catch (Exception ex)
            {
                CommonUtils.Log4NetWriteException("Payment Info Insert API Exception ", ex, "PelviLinBOPaymentExceptionLog");
                CommonUtils.Log4NetWriteException("PaymentController::PaymentInfoInsert:: common Failure Exception", ex, "PelviLinBOExceptionLog");
                ex = null;
            }

            return resp;
        }

        /// <summary>
        /// Builds a 9-character string where each character is drawn from the 36 upper-case letters
        /// and digits. A new Random is created on every call.
        /// </summary>
        public static string generateTraceId()
        {
            Random random = new Random();
            var chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, 9)
                                      .Select(s => s[random.Next(s.Length)])
                                      .ToArray());
        }

        /// <summary>
        /// Uses local server time, not UTC, so 5 March 2024 14:07:09 gives "20240305140709".
        /// </summary>
        public static string generateTimestamp()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");

        }


        /// <summary>
        /// Any exception is logged and the empty string is returned, so callers cannot tell a
        /// failure from an empty result.
        /// </summary>
        [HttpPost]
        public string GetFeeAfterPromoCode([FromBody] PaymentExt req)
        {
            string sResult = string.Empty;
            try
            {

                sResult = new DataLayer.Razorpay().GetFeeAfterPromoCode(req);

            }
            catch (Exception ex)
            {
                CommonUtils.Log4NetWriteException("Payment Info Insert API Exception ", ex, "LinkNetworkAPIRequestProcess");
                ex = null;
            }


            return sResult;

        }

        /// <summary>
        /// Works like GetFeeAfterPromoCode: it passes the request to the data layer and returns an
        /// empty string on any exception.
        /// </summary>
        [HttpPost]
        [Route("api/{language_id}/Payment/GetShoppingCartbasedPrice")]
        public string GetShoppingCartbasedPrice([FromBody] PaymentExt req)
        {
            string sResult = string.Empty;
            try
            {
                sResult = new DataLayer.Razorpay().GetShoppingCartbasedPrice(req);

            }
            catch (Exception ex)
            {
                CommonUtils.Log4NetWriteException("Payment Get Plan based amount ", ex, "LinkNetworkAPIRequestProcess");
                ex = null;
            }


            return sResult;

        }

        /// <summary>
        /// If the fetched payment is not "authorized", or its notes.ReferenceNumber differs from
        /// OrderId, nothing is captured and an empty response is returned with no error message.
        /// Capture or insert failures are caught by the inner handler. Fetch failures are caught by
        /// the outer one.
        /// </summary>
        [HttpPost]
        public PaymentResponse RazorpayPostPayment(PaymentRequest paymentRequest)
        {
            PaymentResponse resp = new PaymentResponse();

            try
            {
                RazorpayClient client = new RazorpayClient(RazorPayKey, RazorPaySecret);

                string paymentId = paymentRequest.Razorpay_PaymentId;


                Payment payment = client.Payment.Fetch(paymentId);
                Dictionary<string, object> options = new Dictionary<string, object>();
                // Captures exactly the amount that was authorized, in the unit the fetched payment
                // reports, so partial capture is never requested.
                options.Add("amount", payment.Attributes["amount"]);

                if (payment.Attributes["status"] == "authorized"
                    && Convert.ToString(payment.Attributes["notes"].ReferenceNumber.Value) == paymentRequest.OrderId)
                {
                    try
                    {


                        Payment paymentCaptured = payment.Capture(options);
                        PaymentExt requestPayment = new PaymentExt();
                        requestPayment.mmp_Transaction = paymentCaptured.Attributes["id"];
                        requestPayment.Ttype = paymentCaptured.Attributes["method"];
                        requestPayment.Clientcode = paymentRequest.OrderId;
                        requestPayment.Amt = paymentCaptured.Attributes["amount"];
                        // The bank transaction id depends on the method. For UPI it comes from
                        // acquirer_data on the payment fetched before capture. For card it is the
                        // card_id. For any other method it stays unset.
                        if (paymentCaptured.Attributes["method"] == "upi")
                        {
                            requestPayment.BankTxnId = payment.Attributes["acquirer_data"].upi_transaction_id.Value;

                        }
                        else if (paymentCaptured.Attributes["method"] == "card")
                        {
                            requestPayment.BankTxnId = paymentCaptured.Attributes["card_id"];

                        }
                        requestPayment.BankName = "Razorpay";
                        requestPayment.Surcharge = 0;
                        requestPayment.OrderIdBralaLin = paymentRequest.OrderId;
                        requestPayment.Txnid = paymentCaptured.Attributes["card_id"];
                        requestPayment.F_Code = "t";
                        requestPayment.AtomTxnId = paymentCaptured.Attributes["id"];

                        // Storing goes through the same endpoint method as external callers, so
                        // its success test and logging apply here too.
                        resp = PaymentInfoInsert(requestPayment);
                    }
                    catch (Exception ex)
                    {
                        resp.ErrorMessage = "Error in Application. Please contact Administrator";
                        CommonUtils.Log4NetWriteException("PaymentController::RazorpayPostPayment:: capture or record Exception", ex, "PelviLinBOPaymentExceptionLog");
                    }
                }
            }
            catch (Exception ex)
            {
                resp.ErrorMessage = "Error in Application. Please contact Administrator";
                CommonUtils.Log4NetWriteException("PaymentController::RazorpayPostPayment:: fetch Exception", ex, "PelviLinBOPaymentExceptionLog");
            }

            return resp;
        }


        /// <summary>
        /// Returns every listed payment, including ones captured during the sweep. Their attributes
        /// are as listed, before any capture. An exception stops the sweep, and the pages gathered
        /// so far are still returned.
        /// </summary>
        [HttpGet]
        public List<Payment> RazorPayFetchPayment()
        {
            List<Payment> resp = new List<Payment>();

            try
            {
                int skipcount = 0;
                int fromCount;
                DateTime utcDate = DateTime.UtcNow;
                utcDate = utcDate.AddMinutes(-45);
                // "from" is Unix seconds for UTC now minus 45 minutes, so only payments created in
                // that window are listed.
                fromCount = (int)utcDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                // Each non-empty page moves t forward twice, once in the body and once in the loop
                // header, which caps the sweep at 1000 pages of up to 100 payments. An empty page
                // sets t past the bound to end the loop.
                for (int t = 0; t < 2000; t++)
                {


                    // SecurityProtocol is a process-wide setting, so this affects every outgoing
                    // connection. It is set before the client is created.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    RazorpayClient client = new RazorpayClient(RazorPayKey, RazorPaySecret);
                    Dictionary<string, object> options = new Dictionary<string, object>();
                    options.Add("from", fromCount);
                    options.Add("count", "100");
                    options.Add("skip", skipcount);


                    List<Payment> page = client.Payment.All(options);
                    resp.AddRange(page);

                    if (page.Count > 0)
                    {

                        // Skip moves forward by the size of the page just read, so the next
                        // request continues after it within the same "from" window.
                        skipcount += page.Count;
                        t++;
                        foreach (var s in page)
                        {
                            if (Convert.ToString(s.Attributes["status"]) == "authorized")
                            {

                                string paymentId = Convert.ToString(s.Attributes["id"]);
                                string OrderId = s.Attributes["notes"].ReferenceNumber.Value;
                                PaymentRequest paymentRequest = new PaymentRequest();
                                paymentRequest.OrderId = OrderId;
                                paymentRequest.Razorpay_PaymentId = paymentId;
                                // The response is discarded. A payment that fails to capture is
                                // only logged and may be picked up by a later sweep while it is
                                // still authorized and inside the window.
                                RazorpayPostPayment(paymentRequest);

                            }
                        }
                    }
                    else
                    {
                        t = 2200;
                    }
                }
            }
            catch (Exception ex)
            {

                CommonUtils.Log4NetWriteException("Payment API Exception ", ex, "LinkNetworkAPIRequestProcess");


            }

            return resp;
        }

        /// <summary>
        /// Passes the reference number straight to the data layer. Unlike the other endpoints,
        /// exceptions are not caught here.
        /// </summary>
        [HttpGet]
        public string VerifyPaymentStatus(string ReferenceNumber)
        {
            return new DataLayer.Razorpay().VerifyPaymentStatus(ReferenceNumber);
        }
    }

}
