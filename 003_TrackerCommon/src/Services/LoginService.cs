using System;
using System.Threading.Tasks;
using Tracker.Common.Extensions;
using Tracker.Common.Models;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Providers;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services.NotificationService;

namespace Tracker.Common.Services
{
    public class LoginService : ILoginService
    {
        /* VARIABLES */
        private readonly IDependencyService dependencyService;
        private readonly IWebApiProvider webApiProvider;
        private readonly ILogService logService;
        private readonly INotificationService notificationService;
        private readonly IPersistanceProvider persistanceProvider;
        private readonly ISettingsService settingsService;

        private const string LoginDataKey = "TrackViewer_LoginData";
        private const string UserConfigurationKey = "TrackViewer_UserConfiguration";

        /* CONSTRUCTOR */
        public LoginService()
        {
            dependencyService = CustomDependencyService.Instance;

            webApiProvider = dependencyService.Get<IWebApiProvider>();
            logService = dependencyService.Get<ILogService>();
            persistanceProvider = dependencyService.Get<IPersistanceProvider>();
            settingsService = dependencyService.Get<ISettingsService>();
            notificationService = dependencyService.Get<INotificationService>();
        }

        /* OVERRIDES */
        public async Task<UserConfigurationParams> LoginUserWithSavedLoginDataAsync()
        {
            var loginData = GetLoginDataFromSecureStore();
            if (loginData == null) return null;

            logService.Info("Login User.");

            var config = await webApiProvider.InitializeApis(loginData);

            if (config != null)
            {
                await SaveSuccededLogin(loginData, config);
            }

            return config;
        }

        public async Task<UserConfigurationParams> LoginUserWithLoginDataAsync(LoginData loginData)
        {
            logService.Info("Login User.");

            var config = await webApiProvider.InitializeApis(loginData);

            if (config != null)
            {
                await SaveSuccededLogin(loginData, config);
            }

            return config;
        }

        public async Task Logout()
        {
            logService.Info("Logout user.");

            //Clear login data
            webApiProvider.ClearLoginApis();

            await persistanceProvider.DeleteAll();

            settingsService.SecureStoreSave<LoginData>(LoginDataKey, null);
        }

        /* PRIVATE METHODS */
        private LoginData GetLoginDataFromSecureStore()
        {
            logService.Info("Getting login data from secure store.");

            return settingsService.SecureStoreRead<LoginData>(LoginDataKey);
        }

        private async Task SaveSuccededLogin(LoginData loginData, UserConfigurationParams userConfiguration)
        {
            settingsService.SecureStoreSave(LoginDataKey, loginData);
            await persistanceProvider.SaveSecureStoreAsync(UserConfigurationKey, userConfiguration);
        }
    }
}
