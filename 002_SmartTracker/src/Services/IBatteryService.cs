using SmartTracker.Enums;

namespace SmartTracker.Services
{
    public interface IBatteryService
    {
        int GetBatteryStatus();

        BatteryPhoneStatus GetBatteryChargingStatus();
    }
}
