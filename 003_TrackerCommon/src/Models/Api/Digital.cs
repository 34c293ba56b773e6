using Tracker.Common.Enums.Api;

namespace Tracker.Common.Models.Api
{
	/// <summary>
	/// A digital input or output of a device; a positive Index names the output port.
	/// </summary>
	public class Digital
	{
		public int Index { get; set; }
		public DigitalOutputType Type { get; set; }
	}
}
