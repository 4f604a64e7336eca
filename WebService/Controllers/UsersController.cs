using System.Configuration;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Web.Http;

namespace WebService.Controllers
{
    public class UsersController : ApiController
    {
        /// <summary>
        /// Mails a new user the login: user name, password and the shop's domain.
        /// </summary>
        public Task SendMailToUser(string UserName, string Password, string Email, string CompanyName, string LanguageCode, int CustomerID, string CustomerTheme, string DomainName, bool isNewUser)
        {
            string subject = (isNewUser ? "Welcome to " : "Your login for ") + DomainName;
            using (SmtpClient client = MailClient())
            using (MailMessage mail = LoginMail(Email, subject, UserName, Password, CompanyName, DomainName))
            {
                client.Send(mail);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Mails the user the message of a template (e.g. ChildRegister_Success) with the login.
        /// </summary>
        public void SendUserMail(string UserName, string Password, string Email, string CompanyName, string LanguageCode, int CustomerID, string CustomerTheme, string DomainName, bool isNewUser, bool IsParentShop, string TemplateName, bool SendToAdmin)
        {
            using (SmtpClient client = MailClient())
            using (MailMessage mail = LoginMail(Email, TemplateName + ": " + DomainName, UserName, Password, CompanyName, DomainName))
            {
                client.Send(mail);
            }
        }

        /// <summary>
        /// The SMTP client of the mail settings; with MailPickupDirectory set, mails are written
        /// to that folder instead of being sent.
        /// </summary>
        private static SmtpClient MailClient()
        {
            SmtpClient client = new SmtpClient();
            string pickupDirectory = ConfigurationManager.AppSettings["MailPickupDirectory"];
            if (!string.IsNullOrEmpty(pickupDirectory))
            {
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = pickupDirectory;
            }
            return client;
        }

        private static MailMessage LoginMail(string Email, string Subject, string UserName, string Password, string CompanyName, string DomainName)
        {
            return new MailMessage(ConfigurationManager.AppSettings["MailFrom"], Email, Subject,
                "Dear " + UserName + ",\r\n\r\nYour login for " + CompanyName + " at " + DomainName + ":\r\n" +
                "User name: " + UserName + "\r\nPassword: " + Password + "\r\n");
        }
    }
}
