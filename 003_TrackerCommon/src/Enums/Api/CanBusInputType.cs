/*
 * CAN bus input kinds numbered 0 through 21 without gaps, with Undefined as the zero default;
 * Temperature and FuelLevel also appear in other input enums.
 */
namespace Tracker.Common.Enums.Api
{
	public enum CanBusInputType
	{
		Undefined = 0,
		Speed = 1,
		Clutch = 2,
		Brake = 3,
		Cruise = 4,
		Gas = 5,
		FuelUsed = 6,
		FuelLevel = 7,
		EngineRpm = 8,
		AxleLocation = 9,
		TireLocation = 10,
		AxleWeight = 11,
		EngineHours = 12,
		VehicleID = 13,
		Swid = 14,
		Odometer = 15,
		NextService = 16,
		Temperature = 17,
		InstantFuelUsed = 18,
		IdleFuelUsed = 19,
		IdleTime = 20,
		RemainingFuel = 21
	}
}
