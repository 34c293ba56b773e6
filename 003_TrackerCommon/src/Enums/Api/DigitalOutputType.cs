/*
 * Digital output kinds 0 to 10; the extractors drop any type above InternalLights, the highest.
 */
namespace Tracker.Common.Enums.Api
{
	public enum DigitalOutputType
	{
		Undefined = 0,
		BlockEngine = 1,
		Siren = 2,
		CentralUp = 3,
		Lights = 4,
		CentralLockDown = 5,
		DoorLock = 6,
		HoodLock = 7,
		HandsFree = 8,
		Window = 9,
		InternalLights = 10
	}
}
