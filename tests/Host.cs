using System.Configuration;
using System.Net.Http;

namespace Tests
{
    /// <summary>The running web host (nginx and fastcgi-mono-server4) that deploy/service.sh started.</summary>
    public static class Host
    {
        public static readonly HttpClient Client = new HttpClient { BaseAddress = new System.Uri(ConfigurationManager.AppSettings["BaseUrl"]) };
    }
}
