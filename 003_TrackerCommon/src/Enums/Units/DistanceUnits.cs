/*
 * Two distance values, 1 and 2, each also reachable by an alias name.
 */
namespace Tracker.Common.Enums.Units
{
	public enum DistanceUnits
	{
		Km = 1,
		Miles = 2,
		Kilometers = Km,
		mph = Miles
	}
}
