/*
 * Declares device and app queries: version, unique device id, phone model, OS version,
 * manufacturer and orientation, plus an Init call.
 */
using Tracker.Common.Enums;

namespace Tracker.Common.Services
{
    public interface ISystemService
    {
        void Init();
        string GetVersion();
        
        string GetUniqueDeviceId();
        
        string GetPhoneModel();
        
        string GetOSVersion();
        
        string GetDeviceManufacturer();

        DeviceOrientations GetDeviceOrientation();
    }
}
