/*
 * Backs a settings detail page whose behaviour depends on TypeDetail: it edits one option from a
 * pick list, one free-text value, a password, a user image, a GPS tuning number or the location
 * provider. SendCommand dispatches on TypeDetail to one send method, which validates its input,
 * writes the change and returns a ResultSettingsSent. ShowResultAsync then turns that result into
 * a timed notification and, on success, navigates back. Option and text edits turn a configuration
 * object into JSON, set the property named by OptionName, read it back, and store it both through
 * the settings service and in the shared CommonsSettings copy. GPS edits change
 * CommonsSettings.GPS_CONFIGURATION_PARAMS in place, persist it and start location tracking again.
 * The picture commands need AppearingAsync to have initialized the media plugin first.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ReactiveUI;
using System.Reactive;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models.Configurations;
using SmartTracker.Models.Navigation;
using SmartTracker.Resources;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using SmartTracker.ViewModels.Selections;
using Tracker.Common.Enums.Settings;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Settings
{
    /// <summary>
    /// Represents de view model of inputs page view.
    /// </summary>
    public class SettingsDetailViewModel : BaseReactiveViewModel
    {
        #region Services

        /// <summary>
        /// A service to control user images.
        /// </summary>
        private readonly IImageHelperService imageHelperService;

        /// <summary>
        /// Specifies the navigation service implementation.
        /// </summary>
        private readonly IReactiveNavigationService reactiveNavigationService;

        /// <summary>
        /// Specifies the localization service implementation.
        /// </summary>
        private readonly ILocalizationService localizationService;

        /// <summary>
        /// Specifies the persistance service implementation.
        /// </summary>
        private readonly IPersistanceService persistanceService;

        /// <summary>
        /// Specifies the settings service implementation.
        /// </summary>
        private readonly global::Tracker.Common.Services.ISettingsService settingsService;

        /// <summary>
        /// Specifies the smart locatio service implementation.
        /// </summary>
        private readonly ISmartLocationService smartLocationService;

        #endregion

        #region Properties

        /// <summary>
        /// Chooses which send method SendCommand runs, so it must be set before the command
        /// executes; ApplyAndSaveGpsConfiguration also branches on it a second time.
        /// </summary>
        private SettingsNavigationType typeDetail;

        /// <summary>
        /// Gets or sets type of input detail.
        /// </summary>
        public SettingsNavigationType TypeDetail
        {
            get { return this.typeDetail; }
            set { this.RaiseAndSetIfChanged(ref this.typeDetail, value); }
        }

        /// <summary>
        /// Choices for a PopUp detail; SendEnumOptionAsync rejects any OptionSelected not found
        /// here, and outside driver mode SaveAppConfiguration stores the position of the chosen
        /// entry in this list.
        /// </summary>
        private ObservableCollection<string> options;

        /// <summary>
        /// Gets or sets the list of options in input types with more than one option option value.
        /// </summary>
        public ObservableCollection<string> Options
        {
            get { return this.options; }
            set { this.RaiseAndSetIfChanged(ref this.options, value); }
        }

        /// <summary>
        /// Media plugin instance, assigned only in AppearingAsync; both picture commands read it
        /// without a null check, so they need the page to have appeared first.
        /// </summary>
        private Plugin.Media.Abstractions.IMedia media;

        /// <summary>
        /// Gets the command to send user input result.
        /// </summary>
        public ReactiveCommand<Unit, Unit> SendCommand { get => sendCommand; }

        /// <summary>
        /// Gets the command to select image in from gallery.
        /// </summary>
        public ReactiveCommand<Unit, Unit> SelectPictureCommand { get => selectPictureCommand; }

        /// <summary>
        /// Gets the command to take image asynchronously.
        /// </summary>
        public ReactiveCommand<Unit, Unit> TakePictureCommand { get => takePictureCommand; }

        /// <summary>
        /// Pairs the source kind with the image path for the view; both picture commands set it
        /// with TypePath.Local.
        /// </summary>
        private Tuple<TypePath, string> pathImage;

        /// <summary>
        /// Gets or sets the route to be shown in image.
        /// </summary>
        public Tuple<TypePath, string> PathImage
        {
            get { return this.pathImage; }
            set { this.RaiseAndSetIfChanged(ref this.pathImage, value); }
        }

        /// <summary>
        /// Backing fields for the read-only command properties, created in InitializeCommand.
        /// </summary>
        private ReactiveCommand<Unit, Unit> sendCommand;
        private ReactiveCommand<Unit, Unit> selectPictureCommand;
        private ReactiveCommand<Unit, Unit> takePictureCommand;
        private Keyboard typeKeyboard;

        /// <summary>
        /// Gets or sets the type of input requested by user.
        /// </summary>
        public Keyboard TypeKeyboard
        {
            get => typeKeyboard;
            set => this.RaiseAndSetIfChanged(ref typeKeyboard, value);
        }

        private string currentPassword;
        private string newPassword;
        private string notification;
        private string repeatPassword;
        private string textForInput;
        private string title;
        /// <summary>
        /// Guard flag for ShowNotificationAsync: while it is true, further notification requests
        /// are dropped, not queued.
        /// </summary>
        private bool isNotificating;
        private bool errorResult;
        /// <summary>
        /// Chosen entry; for PopUp and provider details it holds the displayed text, while for GPS
        /// number input it is passed to ApplyValue as the parameter name.
        /// </summary>
        private string optionSelected;

        /// <summary>
        /// Gets and sets the name of the option to show in detail.
        /// </summary>
        public string OptionName { get; set; }

        /// <summary>
        /// Gets and sets the value of the option selected to show in detail.
        /// </summary>
        public string OptionSelected { get => optionSelected; set => this.RaiseAndSetIfChanged(ref optionSelected, value); }

        /// <summary>
        /// Gets or sets the title of page linked to the detail.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set { this.RaiseAndSetIfChanged(ref this.title, value); }
        }

        /// <summary>
        /// Gets or sets the text to verify credentials.
        /// </summary>
        public string TextForInput
        {
            get { return this.textForInput; }
            set { this.RaiseAndSetIfChanged(ref this.textForInput, value); }
        }

        /// <summary>
        /// Gets or sets the current password of the user.
        /// </summary>
        public string CurrentPassword
        {
            get { return this.currentPassword; }
            set { this.RaiseAndSetIfChanged(ref this.currentPassword, value); }
        }

        /// <summary>
        /// Gets or sets the new password of the user.
        /// </summary>
        public string NewPassword
        {
            get { return this.newPassword; }
            set { this.RaiseAndSetIfChanged(ref this.newPassword, value); }
        }

        /// <summary>
        /// Gets or sets the notification of information in the page.
        /// </summary>
        public string Notification
        {
            get { return this.notification; }
            set { this.RaiseAndSetIfChanged(ref this.notification, value); }
        }

        /// <summary>
        /// Gets or sets the repeat new password of the user.
        /// </summary>
        public string RepeatPassword
        {
            get { return this.repeatPassword; }
            set { this.RaiseAndSetIfChanged(ref this.repeatPassword, value); }
        }

        /// <summary>
        /// Gets or sets a value indicitating whether login result has fails.
        /// </summary>
        public bool ErrorResult
        {
            get { return this.errorResult; }
            set { this.RaiseAndSetIfChanged(ref this.errorResult, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Uses the shared CustomDependencyService instance when the view creates the model without
        /// arguments.
        /// </summary>
        public SettingsDetailViewModel() : this(CustomDependencyService.Instance)
        {
        }

        /// <summary>
        /// Resolves every service once here, so the service fields stay the same for the lifetime
        /// of the model.
        /// </summary>
        public SettingsDetailViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.reactiveNavigationService = this.dependencyService.Get<IReactiveNavigationService>();
            this.localizationService = this.dependencyService.Get<ILocalizationService>();
            this.persistanceService = this.dependencyService.Get<IPersistanceService>();
            this.imageHelperService = this.dependencyService.Get<IImageHelperService>();
            this.settingsService = this.dependencyService.Get<global::Tracker.Common.Services.ISettingsService>();
            this.smartLocationService = this.dependencyService.Get<ISmartLocationService>();
        }

        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
            // Initialize is awaited so IsTakePhotoSupported and IsPickPhotoSupported are read only
            // after the plugin is set up.
            this.media = CrossMedia.Current;
            await this.media.Initialize();
        }

        protected override void InitializeCommand()
        {
            base.InitializeCommand();

            // CreateFromTask wraps each async method, so a command cannot start again while it is
            // running, and an exception surfaces on its ThrownExceptions stream.
            this.sendCommand = ReactiveCommand.CreateFromTask(this.SendCommandExecuteAsync);
            this.selectPictureCommand = ReactiveCommand.CreateFromTask(this.SelectPictureCommandExecuteAsync);
            this.takePictureCommand = ReactiveCommand.CreateFromTask(this.TakePictureCommandExecuteAsync);
        }

        /// <summary>
        /// Method to take a picture and set the image url to show.
        /// </summary>
        private async Task TakePictureCommandExecuteAsync()
        {
            // When the device cannot take photos, the command ends quietly and PathImage stays
            // unchanged.
            if (this.media.IsTakePhotoSupported)
            {
                // The "s" format gives a sortable date-time stamp, so photos taken in different
                // seconds get different file names.
                using (var file = await this.media.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Name = $"Photo{System.DateTime.Now.ToString("s")}.png",
                    AllowCropping = true,
                    SaveToAlbum = true,
                }))
                {
                    // A null file, for example after a cancelled capture, leaves PathImage
                    // unchanged.
                    if (file != null)
                    {
                        if (this.imageHelperService != null)
                        {
                            // The image helper returns cropped bytes, but the path handed to the
                            // view is still the path of the file the camera saved.
                            byte[] imagenBytes = await this.imageHelperService.CropImageFromOriginalToBytes(file.Path);

                            using (var ms = new MemoryStream(imagenBytes))
                            {
                                using (var mediaFile = new MediaFile(file.Path, () =>
                                {
                                    return ms;
                                }))
                                {
                                    this.PathImage = new Tuple<TypePath, string>(TypePath.Local, mediaFile.Path);
                                }
                            }
                        }
                        else
                        {
                            // Without an image helper, the original file path is shown directly.
                            this.PathImage = new Tuple<TypePath, string>(TypePath.Local, file.Path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to select an image from gallery and set the image url to show.
        /// </summary>
        private async Task SelectPictureCommandExecuteAsync()
        {
            // Same flow as taking a photo, but the image is picked from the gallery with default
            // pick options; unsupported devices leave PathImage unchanged.
            if (this.media.IsPickPhotoSupported)
            {
                using (var file = await this.media.PickPhotoAsync(new PickMediaOptions()))
                {
                    // A null file, for example when the user closes the picker, changes nothing.
                    if (file != null)
                    {
                        if (this.imageHelperService != null)
                        {
                            // As with the camera, the cropped bytes are wrapped, while the path
                            // shown stays that of the picked file.
                            byte[] imagenBytes = await this.imageHelperService.CropImageFromOriginalToBytes(file.Path);
                            using (var ms = new MemoryStream(imagenBytes))
                            {
                                using (var mediaFile = new MediaFile(file.Path, () =>
                                {
                                    return ms;
                                }))
                                {
                                    this.PathImage = new Tuple<TypePath, string>(TypePath.Local, mediaFile.Path);
                                }
                            }
                        }
                        else
                        {
                            this.PathImage = new Tuple<TypePath, string>(TypePath.Local, file.Path);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Method to send requested data.
        /// </summary>
        private async Task SendCommandExecuteAsync()
        {
            // Starts as Fail, so a TypeDetail with no case below ends as Fail; ShowResultAsync
            // shows nothing for Fail, which leaves the page open with no message.
            ResultSettingsSent result = ResultSettingsSent.Fail;
            switch (this.TypeDetail)
            {
                case SettingsNavigationType.ChangeImageUser:
                    result = await this.SendChangeImageCommandExecuteAsync();
                    break;

                case SettingsNavigationType.Password:
                    result = await this.SendPasswordCommandExecuteAsync();
                    break;

                case SettingsNavigationType.PopUp:
                    result = await this.SendEnumOptionAsync();
                    break;

                case SettingsNavigationType.Input:
                    result = await this.SendInputTextCommandExecuteAsync();
                    break;

                // Both GPS detail kinds share one method, which tells them apart by checking
                // TypeDetail again.
                case SettingsNavigationType.InputGpsConfiguration:
                case SettingsNavigationType.InputLocationProvider:
                    result = await this.ApplyAndSaveGpsConfiguration();
                    break;
            }

            // Validation failures have already shown their own message inside the send method, so
            // ShowResultAsync only reacts to Success and Error.
            await this.ShowResultAsync(result);
        }

        /// <summary>
        /// Reports success without further work, so SendCommand shows the OK notice and pops; the
        /// chosen image exists only in PathImage here.
        /// </summary>
        private async Task<ResultSettingsSent> SendChangeImageCommandExecuteAsync()
        {
            return await Task.FromResult(ResultSettingsSent.Success);
        }

        private async Task<ResultSettingsSent> SendEnumOptionAsync()
        {
            try
            {
                // A missing selection and an unknown selection get different messages, and both
                // return Fail, so no OK notice or navigation follows.
                if (OptionSelected is null)
                {
                    await ShowNotificationAsync(localizationService.GetText("NotificationNoSelection"), true);
                    return ResultSettingsSent.Fail;
                }
                if (!Options.Contains(OptionSelected))
                {
                    await ShowNotificationAsync(localizationService.GetText("NotificationSettingsKo"), true);
                    return ResultSettingsSent.Fail;
                }

                // Reached only when OptionSelected is in Options, which keeps the IndexOf lookup
                // in SaveAppConfiguration at zero or above.
                SaveAppConfiguration();

                return ResultSettingsSent.Success;
            }
            catch (Exception ex)
            {
                // Any exception from the save is logged at Info level and becomes Error, which
                // shows the KO notice.
                App.LogService.Info($"Error saving detail option.", ex);
                return ResultSettingsSent.Error;
            }
        }

        private async Task<ResultSettingsSent> SendInputTextCommandExecuteAsync()
        {
            try
            {
                // Whitespace-only text counts as empty and returns Fail with its own notice.
                if (string.IsNullOrWhiteSpace(this.TextForInput))
                {
                    await ShowNotificationAsync(localizationService.GetText("NotificationEmptyFields"), true);
                    return ResultSettingsSent.Fail;
                }

                // Driver mode edits the UserConfiguration group; every other mode edits the app
                // configuration through SaveAppTextConfiguration.
                if (SmartTracker.Common.CommonsSettings.CurrentAppMode == AppModeEnum.Driver)
                {
                    var userConfigured = this.settingsService.GetValueOrDefaultForGroup<UserConfigurationParams>("UserConfiguration");

                    // JSON round trip: the object becomes a JObject, the property named by
                    // OptionName is replaced with the text, and Json.NET converts the text to the
                    // property's type on deserialize; text that cannot be converted throws and
                    // ends as Error.
                    JObject jobject = JObject.Parse(JsonConvert.SerializeObject(userConfigured));
                    jobject[OptionName] = TextForInput;
                    userConfigured = JsonConvert.DeserializeObject<UserConfigurationParams>(jobject.ToString());
                    this.settingsService.AddOrUpdateValueForGroup("UserConfiguration", userConfigured);
                    // The shared static copy is replaced too, so code reading CommonsSettings sees
                    // the change without loading the group again.
                    CommonsSettings.USER_CONFIGURATION_PARAMS = userConfigured;
                }
                else
                {
                   this.SaveAppTextConfiguration();
                }                
                
            }
            catch (Exception ex)
            {
                // Unlike SendEnumOptionAsync, failures here are logged at Error level before
                // returning Error.
                logService.Error(ex.Message, ex);
                return ResultSettingsSent.Error;
            }
            return ResultSettingsSent.Success;
        }

        private async Task<ResultSettingsSent> SendPasswordCommandExecuteAsync()
        {
            // All three fields must be non-blank before the match check runs.
            if (string.IsNullOrWhiteSpace(this.CurrentPassword) || string.IsNullOrWhiteSpace(this.NewPassword) || string.IsNullOrWhiteSpace(this.RepeatPassword))
            {
                await ShowNotificationAsync(localizationService.GetText("NotificationEmptyFields"), true);
                return ResultSettingsSent.Fail;
            }

            // string.Equals is an ordinal, case-sensitive comparison, so "Abc" and "abc" do not
            // match.
            if (!this.newPassword.Equals(this.repeatPassword))
            {
                await ShowNotificationAsync(localizationService.GetText("NotificationNewPasswordIsWrong"), true);
                return ResultSettingsSent.Fail;
            }

            // Validation is all that happens here; matching fields give Success, so the OK notice
            // shows and the page closes.
            return ResultSettingsSent.Success;
        }

        /// <summary>
        /// Method to show result of form send progress.
        /// </summary>
        /// <param name="result">Response of request.</param>
        private async Task ShowResultAsync(ResultSettingsSent result)
        {
            // The OK notice is awaited for its full delay, 2500 ms by default, before PopAsync, so
            // the message stays visible while the page is still open.
            if (result == ResultSettingsSent.Success)
            {
                await this.ShowNotificationAsync(this.localizationService.GetText("NotificationSettingsOk"), false);
                await this.reactiveNavigationService.PopAsync();
            }
            else if (result == ResultSettingsSent.Error)
            {
                await this.ShowNotificationAsync(this.localizationService.GetText("NotificationSettingsKo"), true);
            }
        }

        /// <summary>
        /// Method to show notification of information on the page.
        /// </summary>
        /// <param name="message">Message to show.</param>
        /// <param name="miliseconds">Miliseconds to show notification.</param>
        private async Task ShowNotificationAsync(string message, bool isError, int miliseconds = 2500)
        {
            // If a notice is already showing, this call returns at once and its message is lost;
            // callers carry on as if it had been shown.
            if (!this.isNotificating)
            {
                this.isNotificating = true;
                // ErrorResult lets the view style the notice as an error, and Notification is set
                // back to null after the delay to hide it.
                this.ErrorResult = isError;
                this.Notification = message;
                await Task.Delay(miliseconds);
                this.Notification = null;
                this.isNotificating = false;
            }
        }

        /// <summary>
        /// Método para modificar la configuración del GPS.
        /// </summary>
        /// <param name="configurationName">Nombre de la propiedad a modificar.</param>
        /// <param name="provider">Valor del proveedor de localización.</param>
        private void ApplyValue(string configurationName, LocationProvider provider)
        {
            // Only the LocationProvider name is matched; any other name changes nothing, yet the
            // log line below is still written.
            switch (configurationName)
            {
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.LocationProvider):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.LocationProvider = provider;
                    break;

                default:
                    break;
            }
            this.logService.Info($"Configuration gps \"{configurationName}\" changed to {provider}");
        }

        /// <summary>
        /// Método para modificar la configuración del GPS.
        /// </summary>
        /// <param name="configurationName">Nombre de la propiedad a modificar.</param>
        /// <param name="valueToApply">El valor a aplicar.</param>
        private void ApplyValue(string configurationName, double valueToApply)
        {
            // All three conversions truncate toward zero: 7.9 gives 7 as long and int, and 7.9f as
            // float.
            float floatConv = (float)valueToApply;
            long longConv = (long)valueToApply;
            int intConv = (int)valueToApply;
            switch (configurationName)
            {
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.FastDrivingStatusMilliseconds):
                    // Millisecond fields take input in seconds, so 7.9 becomes 7 * 1000 = 7000.
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.FastDrivingStatusMilliseconds = longConv * 1000;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.FastDrivingStatusMeters):
                    // Meter fields keep the fraction, since they use the float conversion.
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.FastDrivingStatusMeters = floatConv;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.SlowDrivingStatusMilliseconds):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.SlowDrivingStatusMilliseconds = longConv * 1000;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.SlowDrivingStatusMeters):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.SlowDrivingStatusMeters = floatConv;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.WalkingStatusMilliseconds):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.WalkingStatusMilliseconds = longConv * 1000;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.WalkingStatusMeters):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.WalkingStatusMeters = floatConv;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.StoppedStatusMilliseconds):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.StoppedStatusMilliseconds = longConv * 1000;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.StoppedStatusMeters):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.StoppedStatusMeters = floatConv;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.SpeedForFastDriving):
                    // Speed and battery limits take the truncated int, so 80.6 is stored as 80.
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.SpeedForFastDriving = intConv;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.LimitForLowBatteryMode):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.LimitForLowBatteryMode = intConv;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.LimitForAccuracyMetters):
                    // This field keeps the full double value with no rounding.
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.LimitForAccuracyMetters = valueToApply;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.DetectionIntervalMillis):
                    // Uses the int conversion, so 3.5 becomes 3 * 1000 = 3000 as an int.
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.DetectionIntervalMillis = intConv * 1000;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.CustomConfigurationMilliseconds):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.CustomConfigurationMilliseconds = longConv * 1000;
                    break;
                case nameof(CommonsSettings.GPS_CONFIGURATION_PARAMS.CustomConfigurationMeters):
                    CommonsSettings.GPS_CONFIGURATION_PARAMS.CustomConfigurationMeters = floatConv;
                    break;
            }
            // Names with no matching case fall through the switch, and this line is still logged.
            this.logService.Info($"Configuration gps \"{configurationName}\" changed to {valueToApply}");
        }

        /// <summary>
        /// Guarda la configuración actual del GPS.
        /// </summary>
        /// <param name="name">El nombre si se guarda algún custom.</param>
        private async Task SaveGPSConfiguration(string name = "0")
        {
            // The save is awaited, so a failed save reaches ApplyAndSaveGpsConfiguration as an
            // error. The default key suffix is "0".
            await this.persistanceService.SaveAsync("GpsCustomParams-" + name, CommonsSettings.GPS_CONFIGURATION_PARAMS);
            // Logged only after the awaited save has completed without throwing.
            this.logService.Info($"Configuration gps saved.");
        }

        /// <summary>
        /// Save the app configuration.
        /// </summary>
        private void SaveAppConfiguration()
        {
            
            // Driver mode stores the chosen text itself; other modes store the position of that
            // text in Options.
            if(CommonsSettings.CurrentAppMode == AppModeEnum.Driver)
            {
                var userConfigured = this.settingsService.GetValueOrDefaultForGroup<UserConfigurationParams>("UserConfiguration");
                JObject jobject = JObject.Parse(JsonConvert.SerializeObject(userConfigured));
                // Options[IndexOf(x)] is the same string as the selection, so "Medium" is written
                // as "Medium".
                jobject[OptionName] = Options[Options.IndexOf(this.optionSelected)];
                userConfigured = JsonConvert.DeserializeObject<UserConfigurationParams>(jobject.ToString());
                this.settingsService.AddOrUpdateValueForGroup("UserConfiguration", userConfigured);
                CommonsSettings.USER_CONFIGURATION_PARAMS = userConfigured;
            }
            else
            {
                var configApp = this.settingsService.GetValueOrDefaultForGroup<AppConfigurationParams>("AppConfigurationV3");
                JObject jobject = JObject.Parse(JsonConvert.SerializeObject(configApp));
                // Stores the index: with Options ["Low", "Medium", "High"] and "Medium" selected,
                // 1 is written under OptionName.
                jobject[OptionName] = Options.IndexOf(this.optionSelected);
                configApp = JsonConvert.DeserializeObject<AppConfigurationParams>(jobject.ToString());
                this.settingsService.AddOrUpdateValueForGroup("AppConfigurationV3", configApp);
                CommonsSettings.APP_CONFIGURATION_PARAMS = configApp;
            }
            
        }

        private void SaveAppTextConfiguration()
        {
            var configApp = this.settingsService.GetValueOrDefaultForGroup<AppConfigurationParams>("AppConfigurationV3");

            // A null configuration stops the save with an exception, which
            // SendInputTextCommandExecuteAsync turns into Error.
            if (configApp is null)
            {
                throw new NullReferenceException("nameof(configApp) is null");
            }

            // The four zoom options are parsed straight to double; any other option falls back to
            // the JSON round trip with the raw text.
            switch (this.OptionName)
            {
                case "StaticZoomMap":
                    // Parsing uses the current culture, and bad text throws a FormatException that
                    // is reported as Error.
                    configApp.DistanceStaticCameraMap = double.Parse(this.TextForInput);
                    break;
                case "DynamicZoomMap1":
                    configApp.DistanceDynamicCameraMap1 = double.Parse(this.TextForInput);
                    break;
                case "DynamicZoomMap2":
                    configApp.DistanceDynamicCameraMap2 = double.Parse(this.TextForInput);
                    break;
                case "DynamicZoomMap3":
                    configApp.DistanceDynamicCameraMap3 = double.Parse(this.TextForInput);
                    break;
                default:
                    // Same round trip as in driver mode: the text replaces the property named by
                    // OptionName, and Json.NET converts it on the way back.
                    JObject jobject = JObject.Parse(JsonConvert.SerializeObject(configApp));
                    jobject[OptionName] = TextForInput;
                    configApp = JsonConvert.DeserializeObject<AppConfigurationParams>(jobject.ToString());
                    break;
            }

            // Stores the group first and then replaces the shared copy, in the same order as
            // SaveAppConfiguration.
            this.settingsService.AddOrUpdateValueForGroup("AppConfigurationV3", configApp);
            CommonsSettings.APP_CONFIGURATION_PARAMS = configApp;
        }

        private async Task<ResultSettingsSent> ApplyAndSaveGpsConfiguration()
        {
            try
            {
                // For number input, blank text and non-numeric text each get their own notice and
                // return Fail before anything changes.
                if (this.TypeDetail == SettingsNavigationType.InputGpsConfiguration)
                {
                    if (string.IsNullOrWhiteSpace(this.TextForInput))
                    {
                        await ShowNotificationAsync(localizationService.GetText("NotificationEmptyFields"), true);
                        return ResultSettingsSent.Fail;
                    }
                    // TryParse follows the current culture, like the double.Parse calls for the
                    // zoom values, so the decimal separator depends on the locale.
                    if (!double.TryParse(this.TextForInput, out double resultParse))
                    {
                        await ShowNotificationAsync(localizationService.GetText("NotANumber"), true);
                        return ResultSettingsSent.Fail;
                    }
                    // For this detail kind, OptionSelected carries the parameter name.
                    ApplyValue(this.OptionSelected, resultParse);
                }
                else if (this.TypeDetail == SettingsNavigationType.InputLocationProvider)
                {
                    // This inner catch handles provider text that matches no enum value and
                    // returns Error without saving.
                    try
                    {
                        ApplyValue(this.OptionName, ParseFromTranslateToLocationProvider(this.OptionSelected));
                    }
                    catch (Exception ex)
                    {
                        logService.Info("Error applying value to Location Provider configuration.", ex);
                        return ResultSettingsSent.Error;
                    }
                }
                // Order matters: the shared parameters are changed first, then saved under the
                // default key, and only then is location tracking started again with the new
                // values in place.
                await SaveGPSConfiguration();
                await this.smartLocationService.InitLocationAsync();

                return ResultSettingsSent.Success;
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
                return ResultSettingsSent.Error;
            }
        }

        /// <summary>
        /// Maps displayed provider text back to the enum by localizing each value as "Provider"
        /// plus its name and comparing exactly; the first match wins. Text that matches no value
        /// throws ArgumentNullException, which the caller reports as Error.
        /// </summary>
        private LocationProvider ParseFromTranslateToLocationProvider(string value)
        {
            foreach(LocationProvider provider in Enum.GetValues(typeof(LocationProvider)))
            {
                if(localizationService.GetText($"Provider{provider.ToString()}") == value)
                {
                    return provider;
                }
            }
            throw new ArgumentNullException("value", "Value is not present in translation.");
        }

        #endregion
    }
}
