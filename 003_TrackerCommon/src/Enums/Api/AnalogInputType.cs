/*
 * Analog input kinds numbered 0 to 4, Generic being the zero default.
 */
namespace Tracker.Common.Enums.Api
{
	public enum AnalogInputType
	{
		Generic = 0,
		Temperature = 1,
		Fuel = 2,
		MainPower = 3,
		BatteryBackUp = 4
	}
}
