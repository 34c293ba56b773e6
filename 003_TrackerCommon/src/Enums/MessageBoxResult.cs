/*
 * Dialog results; Yes and No are 6 and 7, not their button flags.
 */
namespace Tracker.Common.Enums
{
	public enum MessageBoxResult
	{
		None = 0,
		OK = 1,
		Cancel = 2,
		Yes = 6,
		No = 7
	}
}
