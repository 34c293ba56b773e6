/*
 * A single weight unit, Kilograms, numbered 1; zero has no name.
 */
namespace Tracker.Common.Enums.Units
{
	public enum WeightUnits
	{
		Kilograms = 1
	}
}
