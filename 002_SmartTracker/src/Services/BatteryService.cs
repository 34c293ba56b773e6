/*
 * Turns the battery plugin's state into the app's own charging status and charge percent, and
 * reacts to battery change events. The constructor resolves the log, request-buffer and location
 * services and subscribes to the plugin's BatteryChanged event, so every change is logged. The
 * handler keeps a charging flag. It acts only when the reported status moves between the
 * charging/full side and the discharging/not-charging side: it then buffers a ChargeOn or
 * ChargeOff event and re-initializes location.
 */
using System.Text;
using Tracker.Common.Services;
using SmartTracker.Enums;
using SmartTracker.Models;
using Plugin.Battery;
using Plugin.Battery.Abstractions;
using Xamarin.Forms;

namespace SmartTracker.Services {
    public class BatteryService : IBatteryService {
        #region Fields

        private readonly ILogService logService;

        private readonly IRequestsBufferService requestBufferService;
        /// <summary>
        /// Starts false, so the first event that reports Charging or Full buffers ChargeOn, even if
        /// the device was already plugged in when the service was created.
        /// </summary>
        private bool charging;

        private readonly ISmartLocationService smartLocationService;
        private IBattery battery;

        #endregion Fields

        public BatteryService() {
            logService = DependencyService.Get<ILogService>();
            requestBufferService = DependencyService.Get<IRequestsBufferService>();
            smartLocationService = DependencyService.Get<ISmartLocationService>();
            battery = CrossBattery.Current;
            battery.BatteryChanged += Battery_BatteryChanged;
        }

        public BatteryPhoneStatus GetBatteryChargingStatus() {
            switch (battery.Status) {
                case BatteryStatus.Charging:
                    return BatteryPhoneStatus.Charging;

                case BatteryStatus.Discharging:
                    return BatteryPhoneStatus.Discharging;

                case BatteryStatus.Full:
                    return BatteryPhoneStatus.Full;

                case BatteryStatus.NotCharging:
                    return BatteryPhoneStatus.NotCharging;

                case BatteryStatus.Unknown:
                    return BatteryPhoneStatus.Unknown;

                // Any plugin status not listed above also maps to Unknown.
                default:
                    return BatteryPhoneStatus.Unknown;
            }
        }

        public int GetBatteryStatus() {
            return battery.RemainingChargePercent;
        }

        private void Battery_BatteryChanged(object sender, BatteryChangedEventArgs e) {
            var info = new StringBuilder("Battery event.");
            info.AppendLine($"IsLow: {e.IsLow}");
            info.AppendLine($"RemainingChargePercent: {e.RemainingChargePercent}");
            info.AppendLine($"PowerSource: {e.PowerSource.ToString()}" );
            info.AppendLine($"Status: {e.Status.ToString()}" );
            logService.Info(info.ToString());
            // Repeated events on the same side, such as Charging followed by Full, leave the flag
            // unchanged, so only real transitions buffer an event.
            if (charging && (e.Status == BatteryStatus.Discharging || e.Status == BatteryStatus.NotCharging)) {
                charging = false;
                requestBufferService.SendToBuffer(EventIdEnums.ChargeOff);
                smartLocationService.InitLocationAsync();
            }
            else if (!charging && (e.Status == BatteryStatus.Charging || e.Status == BatteryStatus.Full)) {
                charging = true;
                requestBufferService.SendToBuffer(EventIdEnums.ChargeOn);
                smartLocationService.InitLocationAsync();
            }
        }
    }
}
