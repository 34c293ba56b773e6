using System.Collections.Generic;
using Tracker.Common.Enums.Api;

namespace Tracker.Common.Models.Api
{
	/// <summary>
	/// The state of an alert or device, read by the Extract* extensions.
	/// </summary>
	public class StateData
	{
		public List<StateInfo> Infos { get; set; }
		public List<StateCounter> Counters { get; set; }
		public StateDigitals Inputs { get; set; }
		public StateDigitals Outputs { get; set; }
	}

	public class StateInfo
	{
		public InfoType Type { get; set; }
		public int? Value { get; set; }
	}

	public class StateCounter
	{
		public CounterType Type { get; set; }
		public double? Value { get; set; }
	}

	public class StateDigitals
	{
		public List<Digital> Digital { get; set; }
	}
}
