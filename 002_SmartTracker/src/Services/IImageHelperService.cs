using System.Threading.Tasks;

namespace SmartTracker.Services
{
    public interface IImageHelperService
    {
        Task<byte[]> CropImageFromOriginalToBytes(string path);
    }
}
