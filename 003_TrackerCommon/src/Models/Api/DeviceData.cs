namespace Tracker.Common.Models.Api
{
	/// <summary>
	/// A device record.
	/// </summary>
	public class DeviceData
	{
		public StateData State { get; set; }
	}
}
