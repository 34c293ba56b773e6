/*
 * Command codes: 0 to 2, then 41 to 47; ToCommandType produces four of the output commands.
 */
namespace Tracker.Common.Enums.Api
{
	public enum CommandType
	{
		Undefined = 0,
		Position = 1,
		Reset = 2,
		OutputImmobilizer = 41,
		Output1 = 42,
		Output2 = 43,
		OutputLock = 44,
		OutputBlinkers = 45,
		Alarm = 46,
		Photo = 47
	}
}
