/*
 * Enables attribute routes, then maps api/{language_id}/{controller}/{action}; the tests'
 * api/1/BulkCreation/BulkUserCreation uses language 1.
 */
using System.Web.Http;

namespace WebService
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{language_id}/{controller}/{action}"
            );
        }
    }
}
