namespace Tracker.Common.Models.Api
{
	/// <summary>
	/// A device record.
	/// </summary>
	public class DeviceData
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public StateData State { get; set; }
	}
}
