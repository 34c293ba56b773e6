/*
 * Time units for ToTimeSpan, which throws ArgumentException for Month only.
 */
namespace Tracker.Common.Enums.Extensions
{
	public enum TimeTypeUnits
	{
		Second = 0,
		Minute = 1,
		Hour = 2,
		Day = 3,
		Week = 4,
		Month = 5
	}
}
