/*
 * Statistics tab for fuel consumption; the base class does all loading and drawing.
 */
using Newtonsoft.Json.Linq;
using OxyPlot;
using OxyPlot.Xamarin.Forms;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Services;
using SmartTracker.ViewModels.Statistics.Base;
using System.Reactive;
using Tracker.Common.Models;
using Tracker.Common.Models.Api.StatisticsView;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Tracker.Native;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Statistics
{
    public class StatisticsConsumptionTabViewModel : StatisticsBaseViewModel
    {
        public StatisticsConsumptionTabViewModel() : base(CustomDependencyService.Instance)
        {
            // StatisticType picks the chart color and the API type name, and the tab starts in the
            // monthly period.
            this.StatisticType = StatisticsPagesEnum.Consumption;
            this.DateShownKind = DateBy.Monthly;
        }

        /// <summary>
        /// This constructor sets neither StatisticType nor DateShownKind, so both keep their
        /// defaults unless a caller sets them.
        /// </summary>
        public StatisticsConsumptionTabViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
        }
    }
}
