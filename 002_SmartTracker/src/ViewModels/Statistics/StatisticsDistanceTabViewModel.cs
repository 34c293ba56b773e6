/*
 * Distance statistics tab; the base view model loads and charts the data.
 */
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.ViewModels.Statistics.Base;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Statistics
{
    public class StatisticsDistanceTabViewModel : StatisticsBaseViewModel
    {
        public StatisticsDistanceTabViewModel() : base(CustomDependencyService.Instance)
        {
            // Selects the distance color and API type and starts with the monthly period; the
            // injecting constructor below leaves both unset.
            this.StatisticType = StatisticsPagesEnum.Distance;
            this.DateShownKind = DateBy.Monthly;
        }

        public StatisticsDistanceTabViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
        }
    }
}
