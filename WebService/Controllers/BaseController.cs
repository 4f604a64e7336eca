using System.Web.Http;

namespace WebService.Controllers
{
    /// <summary>
    /// Base of the controllers that serve one model type.
    /// </summary>
    public class BaseController<T> : ApiController
    {
    }
}
