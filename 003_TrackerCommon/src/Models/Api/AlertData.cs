namespace Tracker.Common.Models.Api
{
	/// <summary>
	/// An alert record.
	/// </summary>
	public class AlertData
	{
		public StateData State { get; set; }
	}
}
