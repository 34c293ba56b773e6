/*
 * Status buttons numbered 0 to 6, CheckIn being the zero default.
 */
namespace Tracker.Common.Enums.Api
{
	public enum TrackerStatusButtons
	{
		CheckIn = 0,
		Camera = 1,
		Panic = 2,
		ServiceInit = 3,
		Reset = 4,
		StartStopTest = 5,
		ShareRoute = 6
	}
}
