using System.Net.Http;
using System.Threading.Tasks;
using SmartTracker.Enums;

namespace SmartTracker.Services
{
    public interface IHttpService
    {
        Task<T> ExecuteQuery<T>(string url, HttpOperationMode mode, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false);

        Task<T> ExecuteQuery<T>(string url, HttpOperationMode mode, HttpContent content, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false);

        Task<HttpResponseMessage> ExecuteQueryWithHttpResponseMessageAsync(string url, HttpOperationMode mode, HttpContent content = null, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false);
    }
}
