/*
 * Precision grades numbered 0 (Undefined) through 6 (Poor), without gaps.
 */
namespace Tracker.Common.Enums.Api
{
	public enum LocationPrecision
	{
		Undefined = 0,
		Ideal = 1,
		Excellent = 2,
		Good = 3,
		Moderate = 4,
		Fair = 5,
		Poor = 6
	}
}
