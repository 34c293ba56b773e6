namespace Tracker.Common.Models.Api
{
	// Bodies of the viewer server's answers; no caller reads their members.
	public class ResponseApiMessage
	{
	}

	public class ResponseApiDevices
	{
	}

	public class ResponseApiDeviceDetail
	{
	}

	public class ResponseApiAlerts
	{
	}

	public class ResponseApiAlertDetail
	{
	}
}
