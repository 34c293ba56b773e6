/*
 * Consumption units, liters and gallons, numbered from 1; zero has no name.
 */
namespace Tracker.Common.Enums.Units
{
	public enum ConsupmtionUnits
	{
		Liters = 1,
		Gallon = 2
	}
}
