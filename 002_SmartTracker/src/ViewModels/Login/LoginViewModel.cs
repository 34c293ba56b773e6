/*
 * Drives the sign-in screen, where User and Password are bound from the view and the login command
 * is enabled only while both hold a non-whitespace character. Running the command checks the
 * fields again and asks the web API provider to initialise its APIs with the credentials. A
 * non-null user configuration stores the credentials in the secure store, saves the configuration,
 * sets the shared CommonsSettings state and hands control to the start-up service. Otherwise
 * IsValidated becomes false so the view can show a failed sign-in. IsBusy follows the login
 * command's IsExecuting stream and exists only after InitializeCommand has run.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Environments;
using SmartTracker.Services;

using Tracker.Common.Models;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;

using SmartTracker.ViewModels.Base;

using AppModeEnum = SmartTracker.Enums.AppModeEnum;

namespace SmartTracker.ViewModels.Login
{
    public class LoginViewModel : BaseReactiveViewModel
    {
        private readonly IStatusBarService statusBarService;
        private readonly ICustomAppStartService customAppStartService;

        private readonly IWebApiProvider webApiProvider;
        private readonly ISettingsService settingsService;

        private ReactiveCommand<Unit, Unit> doLoginAsyncCommand;
        private ReactiveCommand<Unit, Unit> requestNewPasswordAsyncCommand;
        private ObservableAsPropertyHelper<bool> isBusy;
        /// <summary>
        /// Starts true and is set false only when validation fails or login returns no
        /// configuration, so the screen opens without a failed state.
        /// </summary>
        private bool isValidated = true;
        private string user;
        private string password;

        /// <summary>
        /// Resolves every service from the shared CustomDependencyService.Instance.
        /// </summary>
        public LoginViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public LoginViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.statusBarService = this.dependencyService.Get<IStatusBarService>();
            this.customAppStartService = this.dependencyService.Get<ICustomAppStartService>();

            this.webApiProvider = this.dependencyService.Get<IWebApiProvider>();
            this.settingsService = this.dependencyService.Get<ISettingsService>();
        }

        public bool IsValidated { get => this.isValidated; set => this.RaiseAndSetIfChanged(ref this.isValidated, value); }

        /// <summary>
        /// Reads the helper created in HookPropertiesToCommands; isBusy stays null until
        /// InitializeCommand has run.
        /// </summary>
        public bool IsBusy => this.isBusy.Value;

        public string AppName => AppInfo.AppName;

        public string User
        {
            get => this.user;
            set
            {
                // Editing either field clears a previous failed state before storing the value, so
                // the error goes away as soon as the user types.
                this.IsValidated = true;
                this.RaiseAndSetIfChanged(ref this.user, value);
            }
        }

        public string Password
        {
            get => this.password;
            set
            {
                this.IsValidated = true;
                this.RaiseAndSetIfChanged(ref this.password, value);
            }
        }

        public string CustomLoginTextTitle => Localization.GetText(AppInfo.LoginCustomTextTitleResource);

        public string CustomLoginTextDesc => Localization.GetText(AppInfo.LoginCustomTextDescResource);

        public ReactiveCommand<Unit, Unit> DoLoginAsyncCommand => this.doLoginAsyncCommand;

        public ReactiveCommand<Unit, Unit> RequestNewPasswordAsyncCommand => this.requestNewPasswordAsyncCommand;

        public IObservable<bool> DoLoginCommandCanExecute { get; private set; }

        protected override void InitializeCommand()
        {
            // Recomputed on every change to either field; for example User "driver1" with Password
            // "   " gives false, which disables the login command.
            this.DoLoginCommandCanExecute = this.WhenAnyValue((vm) => vm.User, (vm) => vm.Password, (user, pass) => !string.IsNullOrWhiteSpace(user) && !string.IsNullOrWhiteSpace(pass));

            this.doLoginAsyncCommand = ReactiveCommand.CreateFromTask(this.DoLoginCommandExecute, this.DoLoginCommandCanExecute);
            this.requestNewPasswordAsyncCommand = ReactiveCommand.CreateFromTask(this.RequestNewPasswordAsyncCommandExecute);

            // Must come after the command is created, because it reads
            // DoLoginAsyncCommand.IsExecuting.
            this.HookPropertiesToCommands();
        }

        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
            this.statusBarService.ChangeColor("LoginMainBackgroundColor");
        }

        private async Task RequestNewPasswordAsyncCommandExecute()
        {
            await Task.Delay(100);
        }

        private async Task DoLoginCommandExecute()
        {
            // Going through true first means a repeated failure still changes false to true to
            // false, raising notifications so bound views react again; a lone assignment of false
            // to an already false value raises nothing.
            this.IsValidated = true;
            this.IsValidated = this.Validate();

            if (this.IsValidated)
            {
                // CreatedAt is the device's local time at the attempt, and this object is what
                // gets saved on success.
                var loginData = new LoginData()
                {
                    User = this.user,
                    Password = this.password,
                    CreatedAt = DateTime.Now
                };

                // Remains null unless the lambda actually runs and the provider returns a
                // configuration; the null check below treats both cases as a failed login.
                UserConfigurationParams userConfiguration = default;

                await ExecuteInternetBoundAsync(async () => userConfiguration = await this.webApiProvider.InitializeApis(loginData));

                if (userConfiguration != null)
                {
                    this.ConfigureSuccededLogin(loginData, userConfiguration);
                }
                else
                {
                    this.IsValidated = false;
                }
            }
        }

        /// <summary>
        /// ConfigureStartup is called last, after the logged-in flag, the saved credentials and
        /// configuration, Driver mode and the bar colour are all in place.
        /// </summary>
        private void ConfigureSuccededLogin(LoginData loginData, UserConfigurationParams userConfiguration)
        {
            CommonsSettings.IS_USER_LOGGED = true;

            this.settingsService.SecureStoreSave("LoginData", loginData);
            CommonsSettings.USER_CONFIGURATION_PARAMS = userConfiguration;
            this.settingsService.AddOrUpdateValueForGroup("UserConfiguration", userConfiguration);
            CommonsSettings.CurrentAppMode = AppModeEnum.Driver;
            this.statusBarService.ChangeColor("NavigationBarColor");

            this.customAppStartService.ConfigureStartup();
        }

        private void HookPropertiesToCommands()
        {
            this.DoLoginAsyncCommand.IsExecuting.ToProperty(this, vm => vm.IsBusy, out this.isBusy);
        }

        /// <summary>
        /// Applies the same rule as DoLoginCommandCanExecute to the backing fields at execution
        /// time; a null or whitespace-only value in either field fails.
        /// </summary>
        private bool Validate()
        {
            var isValid = true;

            if (string.IsNullOrWhiteSpace(this.user) || string.IsNullOrWhiteSpace(this.password))
            {
                isValid = false;
            }

            return isValid;
        }
    }
}
