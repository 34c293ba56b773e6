/*
 * Drives the side menu page: CreateBindings links each menu button to a navigation or logout
 * command, dims every menu entry except the one matching the current root page, and fills the
 * user's name, a second label, the app version and the photo from the view model. OnAppearing then
 * walks every MenuPagesEnum value to widen the menu rows whose features are switched on in
 * CommonsSettings. Row heights are only ever raised to 60 here, so a disabled feature's row keeps
 * whatever size the XAML gives it.
 */
using System;
using SmartTracker.Resources.Strings;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using SmartTracker.Enums;
using SmartTracker.ViewModels.Master;
using SmartTracker.Views.Base;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using SmartTracker.Common;
namespace SmartTracker.Views.Master
{
    public partial class MasterView : BaseReactiveContentPage<MasterViewModel>
    {
        public MasterView()
        {
            InitializeComponent();
            // The style is looked up by key in the application resources when the page is built,
            // so MasterViewStyle must be defined there before this page is created.
            this.Style = (Style)Xamarin.Forms.Application.Current.Resources["MasterViewStyle"];
        }

        /// <summary>
        /// Binds menu commands, page-based dimming and user details. The tap recognizer of the
        /// photo and the name replaces the one of an earlier call, so one tap opens one page.
        /// </summary>
        protected override System.Reactive.Disposables.CompositeDisposable CreateBindings(System.Reactive.Disposables.CompositeDisposable registerDisposable)
        {
            // The recognizer reads the command from ViewModel at this moment, so ViewModel must
            // already be set; one instance serves both the photo and the name, so tapping either
            // runs the same command.
            var userTapGesture = new TapGestureRecognizer { Command = ViewModel.NavigateToSettingsUserCommand };
            RndBoxUserImage.GestureRecognizers.Clear();
            RndBoxUserImage.GestureRecognizers.Add(userTapGesture);
            StackUserName.GestureRecognizers.Clear();
            StackUserName.GestureRecognizers.Add(userTapGesture);

            registerDisposable.Add(this.BindCommand(
                ViewModel,
                vm => vm.NavigateToHomeCommand,
                v => v.BtnNavigateToHome));
            registerDisposable.Add(this.BindCommand(
                ViewModel, 
                vm => vm.NavigateToGarageCommand,
                v => v.BtnNavigateToGarage));
            registerDisposable.Add(this.BindCommand(
                ViewModel, 
                vm => vm.NavigateToMessagingCommand,
                v => v.BtnNavigateToMessaging));
            registerDisposable.Add(this.BindCommand(
                ViewModel, 
                vm => vm.NavigateToStatisticsCommand,
                v => v.BtnNavigateToStatistics));
            registerDisposable.Add(this.BindCommand(
                ViewModel, 
                vm => vm.NavigateToTripsCommand,
                v => v.BtnNavigateToTrips));

            // The log button gets its command only in debug mode; otherwise it is left unbound
            // here.
            if (CommonsSettings.DebugModeEnabled)
            {
                registerDisposable.Add(this.BindCommand(
                    ViewModel,
                    vm => vm.NavigateToLogCommand,
                    v => v.BtnNavigateToLog));
            }

            registerDisposable.Add(this.BindCommand(
                ViewModel,
                vm => vm.LogoutCommand,
                v => v.BtnLogOut));

            // Each menu entry's opacity is computed from CurrentRootPage, with the entry's own
            // name passed to SetOpacityConverter; when CurrentRootPage is MenuGarage, MenuGarage
            // gets 1 and the other five entries get 0.3.
            registerDisposable.Add(this.OneWayBind(
                     ViewModel,
                     vm => vm.CurrentRootPage,
                     v => v.MenuHome.Opacity,
                     t => SetOpacityConverter(t, "MenuHome")));
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.CurrentRootPage,
                v => v.MenuGarage.Opacity,
                t => SetOpacityConverter(t, "MenuGarage")));
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.CurrentRootPage,
                v => v.MenuTrips.Opacity,
                t => SetOpacityConverter(t, "MenuTrips")));
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.CurrentRootPage,
                v => v.MenuMessaging.Opacity,
                t => SetOpacityConverter(t, "MenuMessaging")));
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.CurrentRootPage,
                v => v.MenuStatistics.Opacity,
                t => SetOpacityConverter(t, "MenuStatistics")));
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.CurrentRootPage,
                v => v.MenuLog.Opacity,
                t => SetOpacityConverter(t, "MenuLog")));

            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.ShowLogout,
                v => v.GridLogout.IsVisible));

            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.Name,
                v => v.LblUserName.Text));
            // The view model's UserName fills LblFleetName, while Name fills LblUserName above.
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.UserName,
                v => v.LblFleetName.Text));
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.AppAndVersion,
                v => v.LblAppAndVersion.Text));
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.PhotoUrl,
                v => v.ImgUserImage.Source,
                ImageSourceConverter));

            return base.CreateBindings(registerDisposable);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Several enum values resize the same rows, so setting them more than once is
            // harmless; values the switch does not list leave every row as it is.
            foreach (var item in Enum.GetValues(typeof(MenuPagesEnum)))
            {
                SetMenuVisibility((MenuPagesEnum)item);
            }
        }

        /// <summary>
        /// A null, empty or whitespace path falls back to the embedded profile icon; any other path
        /// must be an absolute URI, since the Uri constructor throws for a relative one.
        /// </summary>
        Xamarin.Forms.ImageSource ImageSourceConverter(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return ImageSource.FromResource("iconoUserProfile.png");
            }
            else
            {
                return ImageSource.FromUri(new Uri(path, UriKind.Absolute));
            }
        }

        /// <summary>
        /// Home and Statistics rows open when any of the driver, gamification or driving behaviour
        /// modes is on, Garage and Trips only with tracker driver mode, and Messaging only with
        /// messaging mode; nothing here sets a row back to a smaller height.
        /// </summary>
        private void SetMenuVisibility(MenuPagesEnum current)
        {
            switch (current)
            {
                case MenuPagesEnum.MenuHome:
                case MenuPagesEnum.MenuStatistics:
                    if (CommonsSettings.TrackerDriverModeEnabled ||
                        CommonsSettings.GamificationModeEnabled ||
                        CommonsSettings.DrivingBehaviourModeEnabled)
                    {
                        MenuHomeRow.Height = 60;
                        MenuStatisticsRow.Height = 60;
                    }
                    break;
                case MenuPagesEnum.MenuTracker:
                case MenuPagesEnum.MenuGarage:
                case MenuPagesEnum.MenuTrips:
                    if (CommonsSettings.TrackerDriverModeEnabled)
                    {
                        MenuGarageRow.Height = 60;
                        MenuTripsRow.Height = 60;
                    }
                    break;
                case MenuPagesEnum.MenuMessaging:
                    if (CommonsSettings.MessagingModeEnabled)
                    {
                        MenuMessagingRow.Height = 60;
                    }
                    break;
            }
        }

        /// <summary>
        /// Matches the label name to the enum member's name ignoring case, so "MenuHome" against
        /// MenuPagesEnum.MenuHome gives 1, while against MenuPagesEnum.MenuTrips it gives 0.3.
        /// </summary>
        private double SetOpacityConverter(MenuPagesEnum current, string nameOfLabel)
        {
            var result = 1d;

            if (!string.Equals(nameOfLabel, current.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                result = 0.3;
            }

            return result;
        }
    }
}
