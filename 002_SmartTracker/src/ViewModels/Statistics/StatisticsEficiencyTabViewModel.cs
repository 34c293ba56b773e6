/*
 * Efficiency statistics tab built entirely on the base statistics view model.
 */
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.ViewModels.Statistics.Base;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;

namespace SmartTracker.ViewModels.Statistics
{
    public class StatisticsEficiencyTabViewModel : StatisticsBaseViewModel
    {
        public StatisticsEficiencyTabViewModel() : base(CustomDependencyService.Instance)
        {
            // Picks the efficiency color and API type and starts monthly; the constructor that
            // takes a dependency service sets neither.
            this.StatisticType = StatisticsPagesEnum.Efficiency;
            this.DateShownKind = DateBy.Monthly;
        }

        public StatisticsEficiencyTabViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
        }
    }
}
