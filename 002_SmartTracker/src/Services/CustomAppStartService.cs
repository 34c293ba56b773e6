/*
 * Builds the application's root page. With no page given, ConfigureStartup chooses between two
 * layouts. One is a single navigation stack on the tracker pages, used when personal mode is on
 * and driver mode is off. The other is a master-detail shell with the menu and the home page, and
 * either layout records home as the current root page. When a page is passed, MainPage is swapped
 * for it on the main thread. The menu overload rebuilds the master-detail shell around the chosen
 * menu page and falls back to the default startup for any unlisted menu value.
 */
using System.Linq;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Views.Garage;
using SmartTracker.Views.Home;
using SmartTracker.Views.Log;
using SmartTracker.Views.Master;
using SmartTracker.Views.Messaging;
using SmartTracker.Views.Statistics;
using SmartTracker.Views.Tracker;
using SmartTracker.Views.Trips;
using Tracker.Common.Enums.Api;
using Xamarin.Forms;

namespace SmartTracker.Services {
    public class CustomAppStartService : ICustomAppStartService {
        /// <summary>
        /// The tracker pages' first page, chosen by the configured tabs.
        /// </summary>
        public static Page TrackerFirstPage() {
            Page firstPage = null;
            // More than one configured tab shows the tabbed TrackerView; exactly one tab shows
            // that tab's page on its own.
            if (CommonsSettings.TrackerViewTabs.Count > 1) {
                firstPage = new TrackerView();
            }
            else {

                // An empty tab list gives the enum's default value, which lands on whichever case
                // equals it, or else on the TrackerView fallback.
                switch (CommonsSettings.TrackerViewTabs.FirstOrDefault()) {
                    case TrackerViewTab.Status:
                        firstPage = new TrackerStatusTabView();
                        break;
                    case TrackerViewTab.Vehicle:
                        firstPage = new TrackerVehicleTabView();
                        break;
                    case TrackerViewTab.Events:
                        firstPage = new TrackerEventsTabView();
                        break;
                    // for error case only
                    default:
                        firstPage = new TrackerView();
                        break;
                }
            }
            return firstPage;
        }

        public void ConfigureStartup(Page view = null) {
            if (view == null) {
                if (CommonsSettings.TrackerPersonalModeEnabled && !CommonsSettings.TrackerDriverModeEnabled) {
                    var navigationPage = new NavigationPage(TrackerFirstPage());
                    CommonsSettings.CurrentRootPage = MenuPagesEnum.MenuHome;
                    // The bar colour comes from application resources, so a missing
                    // NavigationBarColor key makes this lookup throw.
                    navigationPage.BarBackgroundColor = (Color)Application.Current.Resources["NavigationBarColor"];
                    navigationPage.BarTextColor = Color.White;
                    Application.Current.MainPage = navigationPage;
                }
                else {
                    var masterDetailPage = new MasterDetailRootPage();

                    var menuPage = new MasterView();
                    var navigationPage = new NavigationPage(new HomeView());
                    CommonsSettings.CurrentRootPage = MenuPagesEnum.MenuHome;

                    navigationPage.BarBackgroundColor = (Color)Application.Current.Resources["NavigationBarColor"];
                    navigationPage.BarTextColor = Color.White;

                    masterDetailPage.IsGestureEnabled = true;
                    masterDetailPage.Master = menuPage;
                    masterDetailPage.Detail = navigationPage;
                    Application.Current.MainPage = masterDetailPage;
                }
            }
            else {
                // The swap is posted to the main thread and runs after this method returns; this
                // branch leaves CurrentRootPage unchanged.
                Device.BeginInvokeOnMainThread(() => { Application.Current.MainPage = view; });
            }
        }

        public void ConfigureStartup(MenuPagesEnum menuPage) {
            var masterDetailPage = new MasterDetailRootPage();
            var masterView = new MasterView();

            NavigationPage navigationPage = null;

            switch (menuPage) {
                case MenuPagesEnum.MenuHome:
                    navigationPage = new NavigationPage(new HomeView());
                    break;

                case MenuPagesEnum.MenuGarage:
                    navigationPage = new NavigationPage(new GarageView());
                    break;

                case MenuPagesEnum.MenuTrips:
                    navigationPage = new NavigationPage(new TripsView());
                    break;

                case MenuPagesEnum.MenuStatistics:
                    navigationPage = new NavigationPage(new StatisticsView());
                    break;

                case MenuPagesEnum.MenuMessaging:
                    navigationPage = new NavigationPage(new MessagingView());
                    break;

                case MenuPagesEnum.MenuLog:
                    navigationPage = new NavigationPage(new LogView());
                    break;
                // Any other menu value rebuilds the default startup, which itself sets
                // CurrentRootPage to home. The return skips the code below, which needs a non-null
                // navigationPage.
                default:
                    ConfigureStartup();
                    return;
            }
            // Recording the chosen menu page keeps CurrentRootPage in step with the detail page
            // that is shown.
            CommonsSettings.CurrentRootPage = menuPage;
            navigationPage.BarBackgroundColor = (Color)Application.Current.Resources["NavigationBarColor"];
            navigationPage.BarTextColor = Color.White;

            masterDetailPage.IsGestureEnabled = true;
            masterDetailPage.Master = masterView;
            masterDetailPage.Detail = navigationPage;
            Application.Current.MainPage = masterDetailPage;
        }
    }
}
