using System.Collections.Generic;

namespace Tracker.Common.Models.Api
{
	// Bodies of the viewer server's answers, as a caller of HttpProvider reads them.
	public class ResponseApiMessage
	{
		public bool Success { get; set; }
	}

	public class ResponseApiDevices
	{
		public List<DeviceData> Devices { get; set; }
		public int Total { get; set; }
	}

	public class ResponseApiDeviceDetail
	{
		public DeviceData Device { get; set; }
	}

	public class ResponseApiAlerts
	{
		public List<AlertData> Alerts { get; set; }
		public int Total { get; set; }
	}

	public class ResponseApiAlertDetail
	{
		public AlertData Alert { get; set; }
	}
}
