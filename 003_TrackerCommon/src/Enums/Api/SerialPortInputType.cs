/*
 * Serial port input kinds 0 to 3, with Undefined as zero.
 */
namespace Tracker.Common.Enums.Api
{
	public enum SerialPortInputType
	{
		Undefined = 0,
		Garmin = 1,
		DriverId = 2,
		FuelLevel = 3
	}
}
