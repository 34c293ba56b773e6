using System.Net;
using System.Threading.Tasks;
using SmartTracker.Models;

namespace SmartTracker.Services
{
    public interface IConnectionApiService
    {
        string StringToHexString(string input);

        Task<HttpWebResponse> SendImage(BufferedItem item, string clientName);

        Task<HttpWebResponse> GetJson(string clientName, string clientID);
    }
}
