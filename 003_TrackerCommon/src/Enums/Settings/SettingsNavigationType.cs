namespace Tracker.Common.Enums.Settings
{
	/// <summary>
	/// The kind of settings editor to open.
	/// </summary>
	public enum SettingsNavigationType
	{
		InputText = 0,
		ChangeImage = 1,
		ChangePassword = 2,
		EnumOption = 3,
		GpsConfigurationInputTextOption = 4,
		GpsConfigurationEnumOption = 5
	}
}
