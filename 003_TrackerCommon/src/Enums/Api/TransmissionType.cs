/*
 * Transmission channels numbered 0 to 3, with Undefined as zero.
 */
namespace Tracker.Common.Enums.Api
{
	public enum TransmissionType
	{
		Undefined = 0,
		GPRS = 1,
		Satellite = 2,
		SMS = 3
	}
}
