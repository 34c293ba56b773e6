/*
 * Backs a page where the user picks one location service configuration and saves it. SendCommand
 * loads the AppConfigurationV3 group, sets its LocationConfiguration to SelectedConfiguration and
 * stores it back. It then replaces the shared CommonsSettings copy, starts location tracking again
 * through InitLocationAsync and navigates back. Any exception along the way is only logged, so the
 * page stays open and the user sees no message.
 */
using System;
using System.Threading.Tasks;
using ReactiveUI;
using System.Reactive;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models.Configurations;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Services;

namespace SmartTracker.ViewModels.Settings
{
    public class SettingsLocationViewModel : BaseReactiveViewModel
    {
        #region Services

        /// <summary>
        /// Specifies the localization service implementation.
        /// </summary>
        private readonly ILocalizationService localizationService;

        /// <summary>
        /// Specifies the reactive navigation service implementation.
        /// </summary>
        private readonly IReactiveNavigationService navigationService;

        /// <summary>
        /// Specifies the settings service implementation.
        /// </summary>
        private readonly ISettingsService settingsService;

        /// <summary>
        /// Specifies the smart locatio service implementation.
        /// </summary>
        private readonly ISmartLocationService smartLocationService;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the command to save selected options.
        /// </summary>
        public ReactiveCommand<Unit, Unit> SendCommand { get => sendCommand; }

        private ReactiveCommand<Unit, Unit> sendCommand;
        /// <summary>
        /// Bound to the choice in the view and written as is on send, null included.
        /// </summary>
        private LocationServiceConfiguration selectedConfiguration;

        /// <summary>
        /// Gets or sets the selected gps configuration.
        /// </summary>
        public LocationServiceConfiguration SelectedConfiguration
        {
            get { return this.selectedConfiguration; }
            set { this.RaiseAndSetIfChanged(ref this.selectedConfiguration, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Uses the shared CustomDependencyService instance when the view creates the model without
        /// arguments.
        /// </summary>
        public SettingsLocationViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public SettingsLocationViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.localizationService = this.dependencyService.Get<ILocalizationService>();
            this.navigationService = this.dependencyService.Get<IReactiveNavigationService>();
            this.settingsService = this.dependencyService.Get<ISettingsService>();
            this.smartLocationService = this.dependencyService.Get<ISmartLocationService>();
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
        }

        protected override void InitializeCommand()
        {
            base.InitializeCommand();

            this.sendCommand = ReactiveCommand.CreateFromTask(this.SendCommandExecuteAsync);
        }

        private async Task SendCommandExecuteAsync()
        {
            try
            {
                // Reading the stored group first keeps its other settings; only
                // LocationConfiguration is replaced.
                var appConfig = this.settingsService.GetValueOrDefaultForGroup<AppConfigurationParams>("AppConfigurationV3");
                appConfig.LocationConfiguration = this.SelectedConfiguration;
                this.settingsService.AddOrUpdateValueForGroup("AppConfigurationV3", appConfig);
                // The shared copy is updated before InitLocationAsync, so tracking restarts only
                // after the new configuration is in place.
                CommonsSettings.APP_CONFIGURATION_PARAMS = appConfig;
                await this.smartLocationService.InitLocationAsync();
                // PopAsync is inside the try, so a failure in any earlier step skips navigation.
                await this.navigationService.PopAsync();
            }
            catch (Exception ex)
            {
                this.logService.Info("Error saving configuration about location service.", ex);
            }
        }

        #endregion
    }
}
