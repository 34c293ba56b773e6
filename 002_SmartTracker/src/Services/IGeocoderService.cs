using System.Threading.Tasks;
using Xamarin.Forms.Maps;

namespace SmartTracker.Services
{
    public interface IGeocoderService
    {
        Task<string> GetAddressesForPosition(Position position);

        Task<Position> GetPositionForAddress(string address);
    }
}
