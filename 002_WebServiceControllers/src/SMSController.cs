using System;
using System.Web.Http;

namespace WebService.Controllers
{
    public class SMSController : ApiController
    {
        public void SMSSend(string MobileNumber, string TemplateName, string LanguageCode, int CustomerID)
        {
            throw new NotImplementedException();
        }
    }
}
