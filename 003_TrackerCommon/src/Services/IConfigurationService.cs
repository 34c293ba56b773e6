using System.Threading.Tasks;
using Tracker.Common.Models.Configurations;

namespace Tracker.Common.Services
{
    /// <summary>
    /// Persists app-wide and track viewer settings asynchronously.
    /// </summary>
    public interface IConfigurationService
    {
        // For persisted App configuration (final user should feel it as persistent)
        Task<AppConfigurationParams> GetAppConfigurationAsync();
        Task SaveAppConfigurationAsync(AppConfigurationParams appConfigurationParams);

        /// <summary>
        /// Reads the track viewer configuration, stored separately from the app configuration.
        /// </summary>
        Task<TrackViewerConfigurationParams> GetTrackViewerConfigurationAsync();
        Task SaveTrackViewerConfigurationAsync(TrackViewerConfigurationParams trackViewerConfiguration);
    }
}
