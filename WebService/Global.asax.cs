/*
 * On start, configures log4net from XML configuration, then registers Web API routes.
 */
using System.Web;
using System.Web.Http;

namespace WebService
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            log4net.Config.XmlConfigurator.Configure();
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
