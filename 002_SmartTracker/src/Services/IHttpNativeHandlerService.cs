using System.Net.Http;

namespace SmartTracker.Services
{
    public interface IHttpNativeHandlerService
    {
        HttpMessageHandler GetNativeHandler();

        HttpMessageHandler GetNativeHandler(string url, string user, string password);
    }
}
