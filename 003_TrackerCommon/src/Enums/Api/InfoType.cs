/*
 * Info kinds numbered 1 to 11; the extractors find Status, Battery and InCharge entries by these
 * values.
 */
namespace Tracker.Common.Enums.Api
{
	public enum InfoType
	{
		Battery = 1,
		Coverage = 2,
		InCharge = 3,
		SleepMode = 4,
		TransmissionType = 5,
		Resend = 6,
		Status = 7,
		InvalidCounters = 8,
		VehicleMaintenanceStatus = 9,
		ElectricCarCharging = 10,
		EVBattery = 11
	}
}
