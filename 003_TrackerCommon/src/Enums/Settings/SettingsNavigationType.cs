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
		GpsConfigurationEnumOption = 5,
		// The view's name for EnumOption, the one editor both the view and its view model handle.
		Enum = EnumOption,
		String = 6,
		Integer = 7,
		Decimal = 8,
		Boolean = 9,
		DateTime = 10,
		ChangeName = 11,
		ChangeNickName = 12,
		ChangeGender = 13,
		ChangeCountry = 14,
		ChangeImageUser = 15,
		Password = 16,
		PopUp = 17,
		Input = 18,
		InputGpsConfiguration = 19,
		InputLocationProvider = 20
	}
}
