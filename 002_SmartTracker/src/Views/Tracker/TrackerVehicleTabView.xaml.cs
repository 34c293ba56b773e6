/*
 * Code-behind for a vehicle tracking page that applies a theme style, binds the vehicle state
 * list, and builds toolbar buttons that run the view model's navigation commands.
 */
using System.Linq;
using System.Reactive.Disposables;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Models;
using SmartTracker.Views.Base;
using SmartTracker.Views.Controls;
using Xamarin.Forms;

namespace SmartTracker.Views.Tracker
{
    public partial class TrackerVehicleTabView : BaseReactiveContentPage<ViewModels.Tracker.TrackerVehicleTabViewModel>
    {
        public TrackerVehicleTabView()
        {
            InitializeComponent();
            // The style from application resources replaces any style set in the XAML.
            Style = (Style)Application.Current.Resources["TrackerVehicleTabViewStyle"];
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.VehicleStates, v => v.LstVehicleStates.ItemsSource));
            // The composite is returned without calling the base implementation.
            return registerDisposable;
        }

        protected override void AddIconToToolbar()
        {
            // Items are added only while the toolbar is empty, so repeated calls do not duplicate
            // buttons.
            if (!ToolbarItems.Any())
            {
                // The user button exists only in driver mode and is added before the settings
                // button.
                if (CommonsSettings.TrackerDriverModeEnabled)
                {
                    var trackerItem = new ToolbarItem("User", "iconoUserApp.png", () =>
                    {
                        // The command runs with a null parameter.
                        ViewModel.NavigateToUserApp.Execute(null);
                    }, ToolbarItemOrder.Primary, 1)
                    { AutomationId = "trackerItem" };
                    ToolbarItems.Add(trackerItem);
                }
                var settings = new ToolbarItem("Settings", "iconoSettings.png", () =>
                {
                    ViewModel.NavigateToSettings.Execute(null);
                }, ToolbarItemOrder.Primary)
                { AutomationId = "settingsItem" };
                ToolbarItems.Add(settings);
            }
        }
    }
}
