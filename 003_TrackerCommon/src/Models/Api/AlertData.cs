namespace Tracker.Common.Models.Api
{
	/// <summary>
	/// An alert record.
	/// </summary>
	public class AlertData
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public StateData State { get; set; }
	}
}
