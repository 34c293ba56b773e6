/*
 * Temperature scales, Celsius 1 and Fahrenheit 2; zero has no name.
 */
namespace Tracker.Common.Enums.Units
{
	public enum TemperatureUnits
	{
		Celsius = 1,
		Fahrenheit = 2
	}
}
