/*
 * Ranking statistics tab; the shared base view model handles loading and charting.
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
    public class StatisticsRankingTabViewModel : StatisticsBaseViewModel
    {
        public StatisticsRankingTabViewModel() : base(CustomDependencyService.Instance)
        {
            // Sets the ranking color and API type and starts monthly; the second constructor
            // leaves StatisticType unset, so no color is chosen.
            this.StatisticType = StatisticsPagesEnum.Ranking;
            this.DateShownKind = DateBy.Monthly;
        }

        public StatisticsRankingTabViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
        }
    }
}
