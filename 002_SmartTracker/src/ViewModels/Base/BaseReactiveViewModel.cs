/*
 * Base for the app's reactive view models: the constructor pulls shared services from the given
 * dependency service, logs the concrete type and builds the navigation commands. The
 * ExecuteInternetBound helpers wrap work that needs the network. They check connectivity first,
 * then warn and skip the work when offline. A RefreshtokenException leads to a sign-out that
 * clears stored login data and shows the login page, and any other exception is registered instead
 * of rethrown. Lifecycle hooks are empty virtual methods for subclasses to override.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Exceptions;
using SmartTracker.Exceptions.CustomExceptions;
using SmartTracker.Models;
using SmartTracker.Models.Wrappers;
using SmartTracker.Services;
using SmartTracker.Services.Api;
using SmartTracker.Views.Settings;
using Tracker.Common.Models;
using Tracker.Common.Services;
using Xamarin.Forms;
using SmartTracker.ViewModels.Settings;
using static SmartTracker.Services.Localization;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using SmartTracker.Views.Login;

namespace SmartTracker.ViewModels.Base
{
    public abstract class BaseReactiveViewModel : ReactiveObject
	{
        #region Protected properties

        /// <summary>
        /// Left for subclasses to hold a live subscription; ExtendedSplashViewModel disposes it and
        /// sets it to null once it has a configuration.
        /// </summary>
        protected IDisposable subscription;

        protected readonly IDependencyService dependencyService;
        protected readonly ILogService logService;
        protected readonly INetworkConnectionChecker networkConnectionChecker;
        protected readonly IUserWarningExceptionService userWarningException;

        #endregion

        #region Private properties

		readonly ICustomAppStartService customAppStartService;
        readonly IReactiveNavigationService reactiveNavigationService;
        readonly ISettingsService settingsService;

        ReactiveCommand<Unit, Unit> navigateToTracker;
        ReactiveCommand<Unit, Unit> navigateToUserApp;
        ReactiveCommand<Unit, Unit> navigateToSettings;
        bool isLoading;

        #endregion

        #region Costructors

		/// <summary>
		/// InitializeCommand is virtual and called here, so an override runs before the derived
		/// constructor body and can rely only on the fields set above.
		/// </summary>
		protected BaseReactiveViewModel(IDependencyService dependencyService)
		{
            this.dependencyService = dependencyService;

            customAppStartService = this.dependencyService.Get<ICustomAppStartService>();
            logService = this.dependencyService.Get<ILogService>();
            networkConnectionChecker = this.dependencyService.Get<INetworkConnectionChecker>();
            reactiveNavigationService = this.dependencyService.Get<IReactiveNavigationService>();
            settingsService = this.dependencyService.Get<ISettingsService>();
            userWarningException = this.dependencyService.Get<IUserWarningExceptionService>();

            logService.Info($"Creating {GetType()}");

            InitializeCommand();
		}
		#endregion

		#region Properties

        public bool IsLoading
        {
            get { return isLoading; }
            set { this.RaiseAndSetIfChanged(ref isLoading, value); }
        }

        /// <summary>
        /// The first two return null when TrackerDriverModeEnabled was false at construction,
        /// because InitializeCommand then never creates their commands.
        /// </summary>
        public ICommand NavigateToTracker { get { return navigateToTracker; } }
        public ICommand NavigateToUserApp { get { return navigateToUserApp; } }
        public ICommand NavigateToSettings { get { return navigateToSettings; } }

        #endregion

        #region Initializers

        protected virtual void InitializeCommand()
        {
            // The setting is read once, at construction; turning the mode on later does not add
            // the commands to an existing view model.
            if (CommonsSettings.TrackerDriverModeEnabled)
            {
                navigateToTracker = ReactiveCommand.Create(NavigateToTrackerExecute);
                navigateToUserApp = ReactiveCommand.Create(NavigateToUserAppExecute);
            }

            navigateToSettings = ReactiveCommand.Create(NavigateToSettingsExecute);
        }

        #endregion

        #region ReactiveUI Implementations

        /// <summary>
        /// Returns the given container unchanged; overrides can add their own disposables to it
        /// before returning it.
        /// </summary>
        public virtual CompositeDisposable WhenActivated(CompositeDisposable registerDisposable)
        {
            return registerDisposable;
        }

        public virtual void Initialize(object parameter)
        {

        }

        /// <summary>
        /// There is no await, so the returned task is already complete.
        /// </summary>
        public virtual async Task AppearingAsync()
        {
            //empty implementation
        }

        public virtual async Task DissapearingAsync()
        {
            //empty implementation
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns without running operation when offline. Exceptions never reach the caller: a
        /// RefreshtokenException leads to sign-out and any other is registered with its message.
        /// Callers therefore see plain completion and must judge success from side effects, as
        /// DoLoginAsync does with its captured variable.
        /// </summary>
        protected async Task ExecuteInternetBoundAsync(System.Func<Task> operation)
        {
            networkConnectionChecker.Check();
            if (!networkConnectionChecker.IsConnected)
            {
                await userWarningException.RegisterExceptionAndWarnUserAsync(Localization.GetText("NotInternetConnection"), new Exception(), Localization.GetText("NotInternetConnection"), "ok");
                return;
            }

            try
            {
                await operation();
            }
            catch (RefreshtokenException)
            {
                await SignOutAndRequestLoginToUser();
            }
            catch (Exception ex)
            {
                userWarningException.RegisterException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The caller creates the task before this runs, so being offline only skips awaiting it.
        /// Returns null when offline, after sign-out on a token failure, or after any other
        /// exception; the splash view model reads that null as no configuration.
        /// </summary>
        protected async Task<T> ExecuteInternetBoundAsync<T>(Task<T> operation) where T : class
        {
            networkConnectionChecker.Check();
            if (!networkConnectionChecker.IsConnected)
            {
                await userWarningException.RegisterExceptionAndWarnUserAsync(Localization.GetText("NotInternetConnection"), new Exception(), Localization.GetText("NotInternetConnection"), "ok");
                return default(T);
            }

            try
            {
                var result = await operation;
                // A rejected login (expired or changed password) takes the refresh-token path below.
                return (result as Refit.IApiResponse)?.StatusCode == System.Net.HttpStatusCode.Unauthorized ? throw new RefreshtokenException() : result;
            }
            catch (RefreshtokenException)
            {
                await SignOutAndRequestLoginToUser();
                return default(T);
            }
            catch (Exception ex)
            {
                userWarningException.RegisterException(ex.Message, ex);
                return default(T);
            }
        }

        /// <summary>
        /// operation runs synchronously, so only exceptions it throws before returning are caught
        /// here.
        /// </summary>
        protected async Task ExecuteInternetBound(System.Action operation)
        {
            networkConnectionChecker.Check();
            if (!networkConnectionChecker.IsConnected)
            {
                await userWarningException.RegisterExceptionAndWarnUserAsync(Localization.GetText("NotInternetConnection"), new Exception(), Localization.GetText("NotInternetConnection"), "ok");
                return;
            }

            try
            {
                operation();
            }
            catch (RefreshtokenException)
            {
                await SignOutAndRequestLoginToUser();
            }
            catch (Exception ex)
            {
                userWarningException.RegisterException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Nothing is awaited here, so any outcome of the send is not observed.
        /// </summary>
        protected void SendEventToRequestBuffer(EventIdEnums eventId, string value = null)
        {
            App.SendEventAsync(eventId, value);
        }
        #endregion

        #region Private methods

		private void NavigateToTrackerExecute()
		{
			// The mode is written before navigating, so whatever the push starts already sees
			// Tracker.
			CommonsSettings.CurrentAppMode = AppModeEnum.Tracker;
			reactiveNavigationService.PushToTrackerAsNewApp();
		}

		private void NavigateToUserAppExecute()
		{
			CommonsSettings.CurrentAppMode = AppModeEnum.Driver;
			customAppStartService.ConfigureStartup(MenuPagesEnum.MenuHome); 
		}

		private void NavigateToSettingsExecute()
		{
			reactiveNavigationService.PushAsync<SettingsAppView, SettingsViewModel>();
		}

		/// <summary>
		/// Pops the stack first, then stores null under LoginData; DoLoginAsync in the splash view
		/// model reads that null on the next start and opens the login page. Replacing MainPage
		/// last puts the login view in front.
		/// </summary>
		private async Task SignOutAndRequestLoginToUser()
		{
			await reactiveNavigationService.PopToRootAsync(false);

			settingsService.SecureStoreSave("LoginData", (LoginData)null);

			Application.Current.MainPage = new LoginView();
		}

    	# endregion
    }
}
