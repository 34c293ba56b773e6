// Stands in for Plugin.Battery (the device's part): a battery level, state and power source that the host sets with Change.
using System;
using Plugin.Battery.Abstractions;

namespace Plugin.Battery
{
    public static class CrossBattery
    {
        public static IBattery Current { get; } = new BatteryImplementation();
    }

    public class BatteryImplementation : IBattery
    {
        public int RemainingChargePercent { get; private set; } = 80;

        public BatteryStatus Status { get; private set; } = BatteryStatus.Discharging;

        public PowerSource PowerSource { get; private set; } = PowerSource.Battery;

        public event EventHandler<BatteryChangedEventArgs> BatteryChanged;

        /// <summary>
        /// What the device reports when the charger is plugged or unplugged, or the level changes.
        /// </summary>
        public void Change(int remainingChargePercent, BatteryStatus status, PowerSource powerSource)
        {
            RemainingChargePercent = remainingChargePercent;
            Status = status;
            PowerSource = powerSource;
            BatteryChanged?.Invoke(this, new BatteryChangedEventArgs
            {
                RemainingChargePercent = remainingChargePercent,
                IsLow = remainingChargePercent <= 15,
                Status = status,
                PowerSource = powerSource
            });
        }
    }
}

namespace Plugin.Battery.Abstractions
{
    public interface IBattery
    {
        int RemainingChargePercent { get; }
        BatteryStatus Status { get; }
        event EventHandler<BatteryChangedEventArgs> BatteryChanged;
    }

    public enum BatteryStatus { Charging, Discharging, Full, NotCharging, Unknown }

    public enum PowerSource { Battery, Ac, Usb, Wireless, Other }

    public class BatteryChangedEventArgs : EventArgs
    {
        public int RemainingChargePercent { get; set; }
        public bool IsLow { get; set; }
        public BatteryStatus Status { get; set; }
        public PowerSource PowerSource { get; set; }
    }
}
