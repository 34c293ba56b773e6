/*
 * Refit interface: one GET to /config, returning the device configuration wrapped in ApiResponse.
 */
using System.Threading.Tasks;
using Refit;
using Tracker.Common.Models.Api;

namespace Tracker.Common.Providers.WebApi
{
    /// <summary>
	/// Api app methods.
	/// </summary>
	public interface IApiDeviceConfigMethods
	{
		[Get("/config")]
        Task<ApiResponse<ConfigDeviceModel>> GetConfig();
	}
}
