/*
 * Drive scoring statistics tab; the base view model does the loading and charting.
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
    public class StatisticsDriveScoringTabViewModel : StatisticsBaseViewModel
    {
        public StatisticsDriveScoringTabViewModel() : base(CustomDependencyService.Instance)
        {
            // The Score type sets the chart color and API type name; the period starts as monthly,
            // but only when this parameterless constructor is used.
            this.StatisticType = StatisticsPagesEnum.Score;
            this.DateShownKind = DateBy.Monthly;
        }

        public StatisticsDriveScoringTabViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
        }
    }
}
