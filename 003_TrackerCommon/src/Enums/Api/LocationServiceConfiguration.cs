namespace Tracker.Common.Enums.Api
{
	/// <summary>
	/// -1 marks a configuration that is not known; the app settings page names Custom "Advaried".
	/// </summary>
	public enum LocationServiceConfiguration
	{
		Unknow = -1,
		Default = 0,
		Low = 1,
		High = 2,
		Custom = 3,
		Undefined = Unknow,
		Advaried = Custom
	}
}
