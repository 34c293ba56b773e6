/*
 * Shows a list bound to the view model's Events and builds the page's toolbar. A tap on a row
 * clears its selection at once, through a handler attached on appearing and detached on
 * disappearing. CreateBindings adds the list binding to the container it is given, then passes
 * that container to the base page. The toolbar gets a settings item, with a user item added first
 * when driver mode is on, and each item runs a navigation command on the view model.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using SmartTracker.Views.Base;
using SmartTracker.ViewModels.Tracker;
using SmartTracker.Models.TrackerViews;
using System.Reactive.Disposables;
using SmartTracker.Common;

namespace SmartTracker.Views.Tracker
{
    public partial class TrackerEventsTabView : BaseReactiveContentPage<TrackerEventsTabViewModel>
    {
        public TrackerEventsTabView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on every appearing and removed on every disappearing, so tapped rows
            // lose their selection highlight each time the page is shown.
            LstEvents.ItemSelected += LstEvents_ItemSelected;
        }

        /// <summary>
        /// Clearing the selection straight away makes a row act as a one-off tap rather than a
        /// lasting choice, so no row stays highlighted.
        /// </summary>
        void LstEvents_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable
                .Add(
                    // List of Events
                   this.OneWayBind(ViewModel, vm => vm.Events, v => v.LstEvents.ItemsSource));

            return base.CreateBindings(registerDisposable);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This pairs with the attach in OnAppearing; without it, each return to the page would
            // add one more copy of the same handler.
            LstEvents.ItemSelected -= LstEvents_ItemSelected;
        }

        protected override void AddIconToToolbar()
        {
            // The whole collection is checked, so repeated calls add no duplicate icons, and items
            // placed there by any other code also stop these from being added.
            if (!this.ToolbarItems.Any())
            {
                // The setting is read only when the toolbar is first built; changing it later adds
                // or removes nothing, because a non-empty toolbar is never rebuilt here.
                if (CommonsSettings.TrackerDriverModeEnabled)
                {
                    var userToolbarItem = new ToolbarItem("User", "iconoUserApp.png", () => {
                        this.ViewModel.NavigateToUserApp.Execute(null);
                    }, ToolbarItemOrder.Primary, 1);
                    userToolbarItem.AutomationId = "trackerItem";
                    this.ToolbarItems.Add(userToolbarItem);
                }

                var settingsToolbarItem = new ToolbarItem("Settings", "iconoSettings.png", () => {
                    this.ViewModel.NavigateToSettings.Execute(null);
                }, ToolbarItemOrder.Primary,0);
                settingsToolbarItem.AutomationId = "settingsItem";
                this.ToolbarItems.Add(settingsToolbarItem);

            }
        }
    }

}
