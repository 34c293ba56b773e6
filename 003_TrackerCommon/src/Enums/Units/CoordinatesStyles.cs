/*
 * Coordinate styles numbered 1 to 5, starting with Decimal.
 */
namespace Tracker.Common.Enums.Units
{
	public enum CoordinatesStyles
	{
		Decimal = 1,
		Dm = 2,
		Dms = 3,
		Mgrs = 4,
		Utm = 5
	}
}
