using Refit;
using System.Threading.Tasks;
using Tracker.Common.Models.Api;
using Tracker.Common.Models.Api.GarageViews;

namespace Tracker.Common.Providers.WebApi
{
	/// <summary>
	/// Api viewer methods.
	/// </summary>
	public interface IApiViewerMethods
	{
		#region Message Methods

		/// <summary>
		/// Sends the message async.
		/// </summary>
		[Post("/messages")]
		Task<ResponseApiMessage> SendMessageAsync([Body(BodySerializationMethod.Default)] string command);

		#endregion

		#region Device Methods

		/// <summary>
		/// Gets the device.
		/// </summary>
		[Get("/devices/{id}")]
		Task<ApiResponse<ResponseApiDeviceDetail>> GetDevice(string id);

		/// <summary>
		/// Gets the devices.
		/// </summary>
		[Get("/devices?limit={take}&offset={skip}&order={ascDesc}")]
		Task<ApiResponse<ResponseApiDevices>> GetDevices(int take, int skip, string ascDesc);

		/// <summary>
		/// Gets the devices.
		/// </summary>
		[Get("/devices?limit={take}&offset={skip}&order={ascDesc}&status={status}")]
		Task<ApiResponse<ResponseApiDevices>> GetDevices(int take, int skip, string ascDesc, int status);

		#endregion

		#region Alerts Methods

		/// <summary>
		/// Gets the alert.
		/// </summary>
		[Get("/alerts/{id}")]
		Task<ResponseApiAlertDetail> GetAlert(string id);

		/// <summary>
		/// Gets the alerts.
		/// </summary>
		[Get("/alerts?limit={take}&offset={skip}&order={ascDesc}")]
		Task<ResponseApiAlerts> GetAlerts(int take, int skip, string ascDesc);

		/// <summary>
		/// Gets the alerts.
		/// </summary>
		[Get("/alerts?limit={take}&offset={skip}&order={ascDesc}&status={status}")]
		Task<ResponseApiAlerts> GetAlerts(int take, int skip, string ascDesc, int status);
		#endregion
	}
}
