/*
 * Metric length units, each value one power of ten above the last.
 */
namespace Tracker.Common.Enums.Extensions
{
	public enum DistanceTypeUnits
	{
		Millimeter = 0,
		Centimeter = 1,
		Decimeter = 2,
		Meter = 3,
		Decameter = 4,
		Hectometer = 5,
		Kilometer = 6
	}
}
