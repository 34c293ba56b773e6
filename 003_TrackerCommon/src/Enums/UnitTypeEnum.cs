/*
 * Unit categories numbered 1 to 4; zero, the default, has no name.
 */
namespace Tracker.Common.Enums
{
	public enum UnitTypeEnum
	{
		Distance = 1,
		Time = 2,
		Consumption = 3,
		ConsumptionPerDistance = 4
	}
}
