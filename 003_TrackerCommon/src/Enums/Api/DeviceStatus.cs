/*
 * Device states 0 to 3; ExtractDeviceStatus casts a status info value onto these.
 */
namespace Tracker.Common.Enums.Api
{
	public enum DeviceStatus
	{
		Null = 0,
		Journey = 1,
		Stop = 2,
		Parked = 3
	}
}
