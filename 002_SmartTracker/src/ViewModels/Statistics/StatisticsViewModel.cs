/*
 * Holds the page currently shown in the statistics tab container, so bindings can follow tab
 * changes.
 */
using ReactiveUI;
using SmartTracker.ViewModels.Base;
using Splat;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Statistics
{
    public class StatisticsViewModel : BaseReactiveViewModel
    {
        private Page currentTab;

        /// <summary>
        /// Uses the shared CustomDependencyService instance.
        /// </summary>
        public StatisticsViewModel() : this(CustomDependencyService.Instance)
        {
        }


        public StatisticsViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
        }

        public Page CurrentTab
        {
            get { return this.currentTab; }
            // Raises PropertyChanged only when a different page reference is assigned.
            set { this.RaiseAndSetIfChanged(ref this.currentTab, value); }
        }
    }
}
