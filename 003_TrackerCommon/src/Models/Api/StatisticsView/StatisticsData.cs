using System;
using System.Collections.Generic;

namespace Tracker.Common.Models.Api.StatisticsView
{
	/// <summary>
	/// One statistic over a period; ResumeText is written by the app, not sent.
	/// </summary>
	public class StatisticsData
	{
		public double AverageValue { get; set; }
		public double LastPeriodAverageValue { get; set; }
		public string ResumeText { get; set; }
		public List<PlotPoint> PlotPoints { get; set; }
	}

	public class PlotPoint
	{
		public DateTime Date { get; set; }
		public double Data { get; set; }
	}
}
