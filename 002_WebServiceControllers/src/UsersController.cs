using System;
using System.Threading.Tasks;
using System.Web.Http;

namespace WebService.Controllers
{
    public class UsersController : ApiController
    {
        public Task SendMailToUser(string UserName, string Password, string Email, string CompanyName, string LanguageCode, int CustomerID, string CustomerTheme, string DomainName, bool isNewUser)
        {
            throw new NotImplementedException();
        }

        public void SendUserMail(string UserName, string Password, string Email, string CompanyName, string LanguageCode, int CustomerID, string CustomerTheme, string DomainName, bool isNewUser, bool IsParentShop, string TemplateName, bool SendToAdmin)
        {
            throw new NotImplementedException();
        }
    }
}
