namespace Tracker.Common.Models.Api.HomeViews
{
	/// <summary>
	/// Home ranking in the fleet; a trend is the change of rank, positive meaning up.
	/// </summary>
	public class HomeGamificationData
	{
		public int GlobalRank { get; set; }
		public int GlobalTrend { get; set; }
		public int OverspeedRank { get; set; }
		public int OverspeedTrend { get; set; }
		public int IdleRank { get; set; }
		public int IdleTrend { get; set; }
		public int EventsRank { get; set; }
		public int EventsTrend { get; set; }
	}
}
