/*
 * View model for a settings detail screen where the user picks one string from Options and
 * confirms with SendCommand. Only the EnumOption detail type is acted on: the choice is checked,
 * turned into a number and written into the app configuration property named by OptionName, and
 * the saved result then either pops the page or shows an error alert. Every other detail type ends
 * as ValidationNotOk, which leads to no navigation and no alert. SendCommand is only created in
 * WhenActivated, so it is null until the owning view activates this view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ReactiveUI;
using Tracker.Common.Enums.Settings;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Services;
using Tracker.Common.ViewModels.Base;
using Xamarin.Forms;

namespace Tracker.Common.ViewModels.Settings
{
    public class SettingsDetailViewModel : BaseViewModel
    {
        readonly INavigationService navigationService;
        readonly IConfigurationService configurationService;
        private ObservableCollection<string> options;
        private ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> sendCommand;
        private Keyboard typeKeyboard;

        private string optionSelected;
        private string textForInput;
        private string title;
        private SettingsNavigationType typeDetail;

        #region Constructors
        /// <summary>
        /// Uses the shared CustomDependencyService instance; the other overload lets a different
        /// IDependencyService be supplied.
        /// </summary>
        public SettingsDetailViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public SettingsDetailViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            // logService and localizationService, used below, are not declared here and come from
            // the base class.
            navigationService = this.dependencyService.Get<INavigationService>();
            configurationService = this.dependencyService.Get<IConfigurationService>();
        }
        #endregion

        public SettingsNavigationType TypeDetail
        {
            get => typeDetail;
            set => this.RaiseAndSetIfChanged(ref typeDetail, value);
        }

        public ObservableCollection<string> Options
        {
            get => options;
            set => this.RaiseAndSetIfChanged(ref options, value);
        }

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> SendCommand => sendCommand;

        public Keyboard TypeKeyboard
        {
            get => typeKeyboard;
            set => this.RaiseAndSetIfChanged(ref typeKeyboard, value);
        }

        /// <summary>
        /// Names the property of the serialized AppConfigurationParams that
        /// SaveAppConfigurationAsync overwrites, so it must match the JSON property name exactly.
        /// </summary>
        public string OptionName { get; set; }

        public string OptionSelected
        {
            get => optionSelected;
            set => this.RaiseAndSetIfChanged(ref optionSelected, value);
        }

        public string Title
        {
            get => title;
            set => this.RaiseAndSetIfChanged(ref title, value);
        }

        public string TextForInput
        {
            get => textForInput;
            set => this.RaiseAndSetIfChanged(ref textForInput, value);
        }

        /// <summary>
        /// Added to the chosen option's index before saving; with Options ["A","B","C"] and Offset
        /// 1, choosing "B" stores 2.
        /// </summary>
        public int Offset { get; set; }

        public override CompositeDisposable WhenActivated(CompositeDisposable registerDisposable)
        {
            // The command is recreated on each activation, and its exceptions are routed to the
            // error log rather than to ReactiveUI's default exception handler.
            sendCommand = ReactiveCommand.CreateFromTask(SendCommandExecuteAsync);
            registerDisposable.Add(sendCommand.ThrownExceptions.Subscribe(logService.Error));

            return base.WhenActivated(registerDisposable);
        }

        private async Task SendCommandExecuteAsync()
        {
            // ValidationNotOk is the starting value, so the detail types whose cases are empty
            // reach ShowResultAsync with a result it ignores.
            ResultSettingsSent result = ResultSettingsSent.ValidationNotOk;

            switch (TypeDetail)
            {
                case SettingsNavigationType.EnumOption:
                    result = await SendEnumOptionAsync();
                    break;
                case SettingsNavigationType.InputText:
                    break;
                case SettingsNavigationType.ChangeImage:
                    break;
                case SettingsNavigationType.ChangePassword:
                    break;
                case SettingsNavigationType.GpsConfigurationInputTextOption:
                    break;
                case SettingsNavigationType.GpsConfigurationEnumOption:
                    break;
                default:
                    break;
            }

            await ShowResultAsync(result);
        }

        /// <summary>
        /// Validation alerts are shown here, so ShowResultAsync only has to handle Ok and Error;
        /// any exception from the checks, the alerts or the save is logged and returned as Error.
        /// </summary>
        private async Task<ResultSettingsSent> SendEnumOptionAsync()
        {
            try
            {
                if (OptionSelected == null)
                {
                    await navigationService.CurrentPage.DisplayAlert(localizationService.GetText("MsgTitleError"), localizationService.GetText("MsgSelectionIsNotValid"), localizationService.GetText("MsgOk"));
                    return ResultSettingsSent.ValidationNotOk;
                }

                // A selection that is not one of the listed options is rejected, and a null
                // Options makes Contains throw, which the catch below turns into Error.
                if (!Options.Contains(OptionSelected))
                {
                    await navigationService.CurrentPage.DisplayAlert(localizationService.GetText("MsgTitleError"), localizationService.GetText("MsgTitleError"), localizationService.GetText("MsgOk"));
                    return ResultSettingsSent.ValidationNotOk;
                }

                await SaveAppConfigurationAsync();

                return ResultSettingsSent.Ok;
            }
            catch (Exception ex)
            {
                logService.Info("Error saving detail option.", ex);
                return ResultSettingsSent.Error;
            }
        }

        /// <summary>
        /// Ok returns to the previous page and Error shows an alert; ValidationNotOk does nothing
        /// because the user has already been alerted or nothing was sent.
        /// </summary>
        private async Task ShowResultAsync(ResultSettingsSent result)
        {
            switch (result)
            {
                case ResultSettingsSent.Ok:
                    await navigationService.PopAsync();
                    break;
                case ResultSettingsSent.Error:
                    await navigationService.CurrentPage.DisplayAlert(localizationService.GetText("MsgTitleError"), localizationService.GetText("MsgTitleError"), localizationService.GetText("MsgOk"));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Read-modify-write: the current configuration is loaded, one property is replaced, and
        /// the whole object is saved back.
        /// </summary>
        private async Task SaveAppConfigurationAsync()
        {
            AppConfigurationParams parameters = await configurationService.GetAppConfigurationAsync();

            // Round-tripping through a JObject lets a property be set by its name string without
            // knowing the type's members.
            JObject json = JObject.Parse(JsonConvert.SerializeObject(parameters));
            // The localized "none" entry is always stored as -1, whatever its position and Offset;
            // any other choice stores its index plus Offset.
            if (optionSelected == localizationService.GetText("EnumNONE"))
                json[OptionName] = -1;
            else
                json[OptionName] = Options.IndexOf(optionSelected) + Offset;

            // A new configuration object is built from the edited JSON and is what gets saved.
            parameters = JsonConvert.DeserializeObject<AppConfigurationParams>(json.ToString());
            await configurationService.SaveAppConfigurationAsync(parameters);
        }
    }
}
