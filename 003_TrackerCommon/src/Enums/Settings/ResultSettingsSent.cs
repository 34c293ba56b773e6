/*
 * Result codes numbered 0 to 4; Ok is zero and so the default.
 */
namespace Tracker.Common.Enums.Settings
{
	public enum ResultSettingsSent
	{
		Ok = 0,
		Error = 1,
		ValidationNotOk = 2,
		Fail = 3,
		Success = 4
	}
}
