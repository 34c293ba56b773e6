/*
 * Button sets as bit flags: OKCancel is OK|Cancel (3), YesNo is Yes|No (12).
 */
namespace Tracker.Common.Enums
{
	public enum MessageBoxButton
	{
		OK = 1,
		Cancel = 2,
		OKCancel = 3,
		Yes = 4,
		No = 8,
		YesNo = 12
	}
}
