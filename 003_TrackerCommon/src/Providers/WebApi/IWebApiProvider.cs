/*
 * Declares a provider that exposes four groups of API methods and a flag for whether the user API
 * is initialized. It can initialize the groups from login data, clear them, or take substitute
 * implementations.
 */
using System.Threading.Tasks;
using Tracker.Common.Models;
using Tracker.Common.Models.Configurations;

namespace Tracker.Common.Providers.WebApi
{
    public interface IWebApiProvider
    {
        bool IsUserApiInitialized { get; }

        IApiViewerMethods ApiViewer { get; }

        IApiDeviceEventsMethods ApiDeviceEvents { get; }

        IApiDeviceConfigMethods ApiDeviceConfig { get; }

        IApiUserMethods ApiUser { get; }

        Task<UserConfigurationParams> InitializeApis(LoginData loginData);
        void ClearLoginApis();
        /// <summary>
        /// The parameter order differs from the order of the properties above.
        /// </summary>
        void MockApis(IApiDeviceConfigMethods apiDeviceConfigMethods, IApiDeviceEventsMethods apiDeviceEventsMethods,
                      IApiUserMethods apiUserMethods, IApiViewerMethods apiViewerMethods);
    }
}
