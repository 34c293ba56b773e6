/*
 * Backs the side menu of a master-detail shell. Each navigation command closes the menu pane,
 * makes the matching view and view model the new navigation root, and records the chosen entry in
 * CommonsSettings as well as in CurrentRootPage. AppearingAsync copies the current root page, the
 * login flag and the user profile from CommonsSettings into bindable properties and builds an
 * environment and version label. Logout pops the navigation stack, clears the stored credentials,
 * the saved configuration and the shared login state, then replaces the main page with a new
 * LoginView. A static helper can build a four-tab page that announces chat and map tab selections
 * through MessagingCenter.
 */
using ReactiveUI;
using System.Reactive;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using SmartTracker.ViewModels.Garage;
using SmartTracker.ViewModels.Home;
using SmartTracker.ViewModels.Messaging;
using SmartTracker.ViewModels.Settings;
using SmartTracker.ViewModels.Statistics;
using SmartTracker.ViewModels.Trips;
using SmartTracker.Views.Garage;
using SmartTracker.Views.Home;
using SmartTracker.Views.Log;
using SmartTracker.Views.Login;
using SmartTracker.Views.Messaging;
using SmartTracker.Views.RootPages;
using SmartTracker.Views.Settings;
using SmartTracker.Views.Statistics;
using SmartTracker.Views.Trips;
using System.Threading.Tasks;
using Tracker.Common;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Master
{
    public class MasterViewModel : BaseReactiveViewModel
    {
        private readonly IReactiveNavigationService reactiveNavigationService;
        private readonly ISettingsService settingsService;
        private readonly ISystemService systemService;
        
        private ReactiveCommand<Unit, Unit> navigateToHomeCommand;
        private ReactiveCommand<Unit, Unit> navigateToGarageCommand;
        private ReactiveCommand<Unit, Unit> navigateToTripsCommand;
        private ReactiveCommand<Unit, Unit> navigateToStatisticsCommand;
        private ReactiveCommand<Unit, Unit> navigateToMessagingCommand;
        private ReactiveCommand<Unit, Unit> navigateToSettingsUserCommand;
        private ReactiveCommand<Unit, Unit> navigateToLogCommand;
        
        private ReactiveCommand<Unit, Unit> logoutCommand;

        /// <summary>
        /// Mirrors CommonsSettings.CurrentRootPage so bindings can highlight the active menu entry.
        /// </summary>
        private MenuPagesEnum currentRootPage;
        private string userName;
        private string name;
        private string photoUrl;
        private bool showLogout;
        private string appAndVersion;

        public MasterViewModel() : this(CustomDependencyService.Instance)
        {
        }

        /// <summary>
        /// Navigation, settings and system services are resolved once here and kept for the
        /// lifetime of the menu.
        /// </summary>
        public MasterViewModel(CustomDependencyService dependencyService) : base(dependencyService)
        {
            this.reactiveNavigationService = this.dependencyService.Get<IReactiveNavigationService>();
            this.settingsService = this.dependencyService.Get<ISettingsService>();
            this.systemService = this.dependencyService.Get<ISystemService>();
        }

        public MenuPagesEnum CurrentRootPage { get => this.currentRootPage; set => this.RaiseAndSetIfChanged(ref this.currentRootPage, value); }

        public bool ShowLogout { get => this.showLogout; set => this.RaiseAndSetIfChanged(ref this.showLogout, value); }

        public string UserName { get => this.userName; set => this.RaiseAndSetIfChanged(ref this.userName, value); }

        public string Name { get => this.name; set => this.RaiseAndSetIfChanged(ref this.name, value); }

        public string PhotoUrl { get => this.photoUrl; set => this.RaiseAndSetIfChanged(ref this.photoUrl, value); }

        public string AppAndVersion { get => this.appAndVersion; set => this.RaiseAndSetIfChanged(ref this.appAndVersion, value); }

        public ReactiveCommand<Unit, Unit> NavigateToHomeCommand => this.navigateToHomeCommand;

        public ReactiveCommand<Unit, Unit> NavigateToGarageCommand => this.navigateToGarageCommand;

        public ReactiveCommand<Unit, Unit> NavigateToTripsCommand => this.navigateToTripsCommand;

        public ReactiveCommand<Unit, Unit> NavigateToStatisticsCommand => this.navigateToStatisticsCommand;

        public ReactiveCommand<Unit, Unit> NavigateToMessagingCommand => this.navigateToMessagingCommand;

        public ReactiveCommand<Unit, Unit> NavigateToSettingsUserCommand => this.navigateToSettingsUserCommand;

        public ReactiveCommand<Unit, Unit> NavigateToLogCommand => this.navigateToLogCommand;

        public ReactiveCommand<Unit, Unit> LogoutCommand => this.logoutCommand;

        /// <summary>
        /// Reads shared state on every appearance, so the menu reflects changes made elsewhere,
        /// such as a new login or a different root page.
        /// </summary>
        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
            this.CurrentRootPage = CommonsSettings.CurrentRootPage;
            this.ShowLogout = CommonsSettings.IS_USER_LOGGED;
            // Requires USER_CONFIGURATION_PARAMS to be set, as a successful login does; logout
            // sets it back to null.
            this.Name = CommonsSettings.USER_CONFIGURATION_PARAMS.Name;
            this.UserName = CommonsSettings.USER_CONFIGURATION_PARAMS.Username;
            this.PhotoUrl = CommonsSettings.USER_CONFIGURATION_PARAMS.UserImageUrl;
            // For example EnvironmentName "Staging" with version "1.4.2" gives "Staging: 1.4.2v.".
            this.AppAndVersion = $"{AppInfo.EnvironmentName}: {this.systemService.GetVersion()}v.";
        }

        /// <summary>
        /// Navigation commands are synchronous and have no CanExecute stream, so they are always
        /// enabled; only logout runs as a task.
        /// </summary>
        protected override void InitializeCommand()
        {
            this.navigateToHomeCommand = ReactiveCommand.Create(this.NavigateToHomeViewModelCommandExecute);
            this.navigateToGarageCommand = ReactiveCommand.Create(this.NavigateToGarageViewModelCommandExecute);
            this.navigateToTripsCommand = ReactiveCommand.Create(this.NavigateToTripsViewModelCommandExecute);
            this.navigateToStatisticsCommand = ReactiveCommand.Create(this.NavigateToStatisticsViewModelCommandExecute);
            this.navigateToMessagingCommand = ReactiveCommand.Create(this.NavigateToMessagingViewModelCommandExecute);
            this.navigateToSettingsUserCommand = ReactiveCommand.Create(this.NavigateToSettingsUserViewModelCommandExecute);
            this.navigateToLogCommand = ReactiveCommand.Create(this.NavigateToLogViewModelCommandExecute);
            this.logoutCommand = ReactiveCommand.CreateFromTask(this.LogoutCommandExecute);
        }

        /// <summary>
        /// Every navigate method below follows the same order: close the menu pane, replace the
        /// navigation root, then record the menu entry.
        /// </summary>
        private void NavigateToHomeViewModelCommandExecute()
        {
            this.DismissMasterPage();
            this.reactiveNavigationService.PushAsRoot<HomeView, HomeViewModel>();
            this.SetCurrentRootPage(MenuPagesEnum.MenuHome);
        }

        private void NavigateToGarageViewModelCommandExecute()
        {
            this.DismissMasterPage();
            this.reactiveNavigationService.PushAsRoot<GarageView, GarageViewModel>();
            this.SetCurrentRootPage(MenuPagesEnum.MenuGarage);
        }

        private void NavigateToTripsViewModelCommandExecute()
        {
            this.DismissMasterPage();
            this.reactiveNavigationService.PushAsRoot<TripsView, TripsViewModel>();
            this.SetCurrentRootPage(MenuPagesEnum.MenuTrips);
        }

        private void NavigateToStatisticsViewModelCommandExecute()
        {
            this.DismissMasterPage();
            this.reactiveNavigationService.PushAsRoot<StatisticsView, StatisticsViewModel>();
            this.SetCurrentRootPage(MenuPagesEnum.MenuStatistics);
        }

        private void NavigateToMessagingViewModelCommandExecute()
        {
            this.DismissMasterPage();
            this.reactiveNavigationService.PushAsRoot<MessagingView, MessagingViewModel>();
            this.SetCurrentRootPage(MenuPagesEnum.MenuMessaging);
        }

        private void NavigateToLogViewModelCommandExecute()
        {
            this.DismissMasterPage();
            this.reactiveNavigationService.PushAsRoot<LogView, LogViewModel>();
            this.SetCurrentRootPage(MenuPagesEnum.MenuLog);
        }

        private void NavigateToSettingsUserViewModelCommandExecute()
        {
            this.DismissMasterPage();
            // The settings entry pairs SettingsUserView with SettingsViewModel.
            this.reactiveNavigationService.PushAsRoot<SettingsUserView, SettingsViewModel>();
            this.SetCurrentRootPage(MenuPagesEnum.MenuSettings);
        }

        private async Task LogoutCommandExecute()
        {
            // Pops without animation first so the pushed pages are gone before the stored state is
            // cleared and the main page is swapped.
            await this.reactiveNavigationService.PopToRootAsync(false);
            this.DismissMasterPage();
            // Overwriting "LoginData" with default replaces the stored credentials; the user's
            // profile and the logged-in flag go with them.
            this.settingsService.SecureStoreSave<global::Tracker.Common.Models.LoginData>("LoginData", default);
            // The saved user configuration group is removed and the in-memory copy is nulled, so
            // AppearingAsync needs a new login before it can run again.
            this.settingsService.RemoveValueForGroup("UserConfiguration");
            CommonsSettings.USER_CONFIGURATION_PARAMS = null;
            CommonsSettings.IS_USER_LOGGED = false;
            // Setting MainPage directly discards the whole master-detail shell instead of
            // navigating within it.
            Application.Current.MainPage = new LoginView();
        }

        /// <summary>
        /// Acts only when the main page is a MasterDetailPage; with any other main page, such as
        /// LoginView, nothing happens.
        /// </summary>
        private void DismissMasterPage()
        {
            if (Application.Current.MainPage is MasterDetailPage masterDetailPage)
            {
                masterDetailPage.IsPresented = false;
            }
        }

        /// <summary>
        /// Writes the shared setting first and reads it back, so the property always matches the
        /// value AppearingAsync will restore later.
        /// </summary>
        private void SetCurrentRootPage(MenuPagesEnum current)
        {
            CommonsSettings.CurrentRootPage = current;
            this.CurrentRootPage = CommonsSettings.CurrentRootPage;
        }

        /// <summary>
        /// Builds a TabbedPage whose tabs are status, map, chat and settings in that order.
        /// </summary>
        private static TabbedPage CreateTabbedPage(Page statusPage, Page mapPage, Page chatPage, Page settingsPage)
        {
            var mainNav = new TabbedPage
            {
                Children =
                {
                    statusPage,
                    mapPage,
                    chatPage,
                    settingsPage
                }
            };

            // The explicit cast throws if the TabColor resource is missing or does not hold a
            // Color.
            mainNav.BarBackgroundColor = (Color)Application.Current.Resources["TabColor"];

            // On each tab change, selecting chat or map sends the matching MessagingCenter message
            // with the TabbedPage as sender; status and settings send nothing.
            mainNav.CurrentPageChanged += (s, e) =>
            {
                if (mainNav.CurrentPage != settingsPage)
                {
                    if (mainNav.CurrentPage == chatPage)
                    {
                        MessagingCenter.Send(s, CommonsSettings.MESSAGE_CENTER_CHAT);
                    }
                    else if (mainNav.CurrentPage == mapPage)
                    {
                        MessagingCenter.Send(s, CommonsSettings.MESSAGE_CENTER_MAP);
                    }
                }
            };

            return mainNav;
        }
    }
}
