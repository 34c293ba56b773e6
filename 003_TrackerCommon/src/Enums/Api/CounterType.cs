/*
 * Counter kinds 0 to 3; the extractors look up Odometer and Horometer.
 */
namespace Tracker.Common.Enums.Api
{
	public enum CounterType
	{
		Undefined = 0,
		Consumption = 1,
		Odometer = 2,
		Horometer = 3
	}
}
