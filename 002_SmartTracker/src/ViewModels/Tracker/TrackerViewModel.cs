/*
 * Holds the page selected in the tracker's tab container, so the view can bind to and react to tab
 * changes.
 */
using ReactiveUI;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Services;
using SmartTracker.Enums;
using Xamarin.Forms;
using SmartTracker.Views.Statistics;
using SmartTracker.Common;
using SmartTracker.Views.Trips;
using Tracker.Common.Providers.WebApi;
using SmartTracker.Views.Score;

namespace SmartTracker.ViewModels.Tracker
{
    public class TrackerViewModel : BaseReactiveViewModel
    {
        private Page currentTab;

        public TrackerViewModel() : this(CustomDependencyService.Instance)
        {
        }

        /// <summary>
        /// Takes the concrete CustomDependencyService rather than the IDependencyService interface
        /// the other view models accept, so only that type can be injected.
        /// </summary>
        public TrackerViewModel(CustomDependencyService dependencyService) : base(dependencyService)
        {
        }

        public Page CurrentTab
        {
            get { return this.currentTab; }
            // Notifies only when a different page reference is assigned.
            set { this.RaiseAndSetIfChanged(ref this.currentTab, value); }
        }
    }
}
