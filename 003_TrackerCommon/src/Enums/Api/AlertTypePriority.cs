/*
 * Priority levels numbered 0 (Undefined) through 5 (Critical), without gaps.
 */
namespace Tracker.Common.Enums.Api
{
	public enum AlertTypePriority
	{
		Undefined = 0,
		Low = 1,
		Normal = 2,
		High = 3,
		Urgent = 4,
		Critical = 5
	}
}
