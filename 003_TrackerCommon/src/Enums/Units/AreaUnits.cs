/*
 * Area units, square kilometers and hectares, numbered from 1.
 */
namespace Tracker.Common.Enums.Units
{
	public enum AreaUnits
	{
		SquareKilometers = 1,
		Hectares = 2
	}
}
