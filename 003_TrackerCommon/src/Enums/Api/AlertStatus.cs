/*
 * Alert states numbered 0 to 4, with Null as the zero default.
 */
namespace Tracker.Common.Enums.Api
{
	public enum AlertStatus
	{
		Null = 0,
		Open = 1,
		InProgress = 2,
		Rejected = 3,
		Resolved = 4
	}
}
