/*
 * Tracker view tabs numbered 0 to 5, Status being the zero default.
 */
namespace Tracker.Common.Enums.Api
{
	public enum TrackerViewTab
	{
		Status = 0,
		Vehicle = 1,
		Events = 2,
		General = 3,
		Score = 4,
		Robbing = 5
	}
}
