/*
 * Location sources numbered 0 to 5, Undefined being the zero default.
 */
namespace Tracker.Common.Enums.Api
{
	public enum LocationType
	{
		Undefined = 0,
		GPS = 1,
		GSM = 2,
		Base = 3,
		GLONASS = 4,
		Doppler = 5
	}
}
