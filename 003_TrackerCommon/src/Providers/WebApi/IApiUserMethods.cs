using Refit;
using System.Threading.Tasks;
using Tracker.Common.Models.Api;
using Tracker.Common.Models.Api.GarageViews;
using Tracker.Common.Models.Api.HomeViews;
using Tracker.Common.Models.Api.StatisticsView;
using Tracker.Common.Models.Api.TripViews;
using Tracker.Common.Models.Configurations;

namespace Tracker.Common.Providers.WebApi
{
    /// <summary>
    /// Api user methods.
    /// </summary>
    public interface IApiUserMethods
    {
        /// <summary>
        /// Gets the user configuration.
        /// </summary>
        /// <returns>The user configuration.</returns>
        /// <param name="clientName">Client name.</param>
        [Get("/user/{clientname}")]
        Task<ApiResponse<UserConfigurationParams>> GetUserConfiguration([AliasAs("clientname")] string clientName);

        /// <summary>
        /// Get home view with the drive behaviour
        /// </summary>
        /// <returns>The home view with the drive behaviour</returns>
        [Get("/home/driver")]
        Task<ApiResponse<HomeDrivingBehaviourData>> GetHomeDrivingBehaviourData();
        
        /// <summary>
        /// Get home view with gamification data
        /// </summary>
        /// <returns>The home view gamification data</returns>
        [Get("/home/fleet")]
        Task<ApiResponse<HomeGamificationData>> GetGamificationData();
        
        /// <summary>
        /// Get home view with tracker data
        /// </summary>
        /// <returns>The home view tracker data</returns>
        [Get("/home/tracker")]
        Task<ApiResponse<HomeTrackerData>> GetTrackerData();

        /// <summary>
        /// Gets the garage list.
        /// </summary>
        /// <returns>The garage list</returns>
        [Get("/vehicles")]
        Task<ApiResponse<VehiclesData>> GetGarageList();

        /// <summary>
        /// Gets the garage detail.
        /// </summary>
        /// <returns>The garage detail</returns>
        /// <param name="id">Id</param>
        [Get("/vehicle/{id}")]
        Task<ApiResponse<VehicleData>> GetGarageDetail(int id);

        /// <summary>
        /// Gets the trip list.
        /// </summary>
        /// <returns>The trip list</returns>
        [Get("/trips")]
        Task<ApiResponse<TripsData>> GetTripList();

        /// <summary>
        /// Gets the trip detail.
        /// </summary>
        /// <returns>The trip detail</returns>
        /// <param name="id">Id</param>
        [Get("/trip/{id}")]
        Task<ApiResponse<TripData>> GetTripDetail(int id);
        
        /// <summary>
        /// Refit fills all three route segments from the parameters, so none of them may be null or
        /// empty. type and filter are passed through unchanged.
        /// </summary>
        [Get("/statistics/{type}/{date}/{filter}")]
        Task<ApiResponse<StatisticsData>> GetStatistics(string type, int date, int filter);
    }
}
