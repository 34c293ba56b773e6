namespace Tracker.Common.Models.Api.HomeViews
{
	/// <summary>
	/// Home summary of the driver's behaviour; Overspeed and Idle are percentages.
	/// </summary>
	public class HomeDrivingBehaviourData
	{
		public int Score { get; set; }
		public int Overspeed { get; set; }
		public int Idle { get; set; }
		public double PenaltyEveryKm { get; set; }
		public double PenaltyEveryHours { get; set; }
		public double Efficiency { get; set; }
	}
}
