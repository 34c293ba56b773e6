using System.Threading.Tasks;

namespace SmartTracker.Services
{
    public interface ICameraCaptureService
    {
        Task TakePicture();
    }
}
