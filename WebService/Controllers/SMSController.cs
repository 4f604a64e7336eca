using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Web.Http;
using WebService.Utils;

namespace WebService.Controllers
{
    public class SMSController : ApiController
    {
        private static readonly HttpClient Gateway = new HttpClient();

        /// <summary>
        /// Sends the SMS of a template to a mobile number through the gateway at SMSGatewayURL;
        /// a failure is logged, not thrown, so the caller's work goes on.
        /// </summary>
        public void SMSSend(string MobileNumber, string TemplateName, string LanguageCode, int CustomerID)
        {
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "MobileNumber", MobileNumber },
                    { "TemplateName", TemplateName },
                    { "LanguageCode", LanguageCode ?? string.Empty },
                    { "CustomerID", CustomerID.ToString() }
                });
                Gateway.PostAsync(ConfigurationManager.AppSettings["SMSGatewayURL"], content).Result.EnsureSuccessStatusCode();
            }
            catch (System.Exception ex)
            {
                CommonUtils.Log4NetWriteException("SMSController::SMSSend:: " + TemplateName + " to " + MobileNumber, ex, "LinkNetworkAPIRequestProcess");
            }
        }
    }
}
