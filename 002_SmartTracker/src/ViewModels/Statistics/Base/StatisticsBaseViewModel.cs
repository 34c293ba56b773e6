/*
 * Loads one kind of driving statistic from the web API and draws it as a filled area chart with
 * OxyPlot, along with a text comparing the period average to the previous one. AppearingAsync and
 * ChangedDateAsyncCommand both end in LoadDataToSetPlotModel. That method fetches the data and
 * sets StatisticsData, then passes a new series to SetPlotView. SetPlotView builds the PlotModel
 * on its first call and afterwards only swaps its single series. ClearPlotModel, SetPlotView and
 * SetPlotAxis share the plotModel field and expect its first axis to be the date axis and its
 * first series the area series. StatisticType should be set before loading, because it picks the
 * fill color and is sent as the API type name.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Tracker.Common.Models.Api.StatisticsView;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Tracker.Native;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Statistics.Base
{
    public class StatisticsBaseViewModel : BaseReactiveViewModel
    {
        /// <summary>
        /// Resolved in the constructor and used only to request statistics.
        /// </summary>
        private readonly IWebApiProvider webApiProvider;

        private string mqqttMessage = string.Empty;

        /// <summary>
        /// Period number sent to the API; its meaning depends on DateShownKind: week number, month
        /// 1 to 12, or the full year.
        /// </summary>
        private int filter = 1;

        /// <summary>
        /// Period kind; its integer value is sent to the API and is also what SelectedTagCommand
        /// takes and SelectedTag holds.
        /// </summary>
        private DateBy dateShownKind;

        private ReactiveCommand<int, Unit> selectedTagCommand;


        private ReactiveCommand<DateTime, Unit> changedDateCommand;

        private List<string> selectionOptions;

        private int selectedTag;

        /// <summary>
        /// Created on the first SetPlotView call and reused afterwards, so the axes are built only
        /// once.
        /// </summary>
        private PlotModel plotModel;

        /// <summary>
        /// Fill color of the area series, set by the StatisticType setter; it keeps its default
        /// value if StatisticType is never set.
        /// </summary>
        private Color plotColor;

        private StatisticsPagesEnum statisticType;

        private bool isBusy;

        private StatisticsData statisticsData;

        /// <summary>
        /// Uses the shared CustomDependencyService instance.
        /// </summary>
        public StatisticsBaseViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public StatisticsBaseViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.webApiProvider = dependencyService.Get<IWebApiProvider>();
            // Labels are localized once, here, so a language change after construction does not
            // update them.
            this.SelectionOptions = new List<string>
            {
                Localization.GetText("WeekUppercase"),
                Localization.GetText("MonthlyUppercase"),
                Localization.GetText("YearUppercase")
            };
        }

        public List<string> SelectionOptions
        {
            get { return this.selectionOptions; }
            set { this.RaiseAndSetIfChanged(ref this.selectionOptions, value); }
        }

        public ReactiveCommand<int, Unit> SelectedTagCommand
        {
            get { return this.selectedTagCommand; }
            set { this.RaiseAndSetIfChanged(ref this.selectedTagCommand, value); }
        }

        public ReactiveCommand<DateTime, Unit> ChangedDateAsyncCommand
        {
            get { return this.changedDateCommand; }
            set { this.RaiseAndSetIfChanged(ref this.changedDateCommand, value); }
        }

        public DateBy DateShownKind
        {
            get { return this.dateShownKind; }
            set { this.RaiseAndSetIfChanged(ref this.dateShownKind, value); }
        }

        public int SelectedTag
        {
            get
            {
                return this.selectedTag;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.selectedTag, value);
            }
        }

        public int Filter
        {
            get
            {
                return this.filter;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.filter, value);
            }
        }

        public bool IsBusy
        {
            get { return this.isBusy; }
            set { this.RaiseAndSetIfChanged(ref this.isBusy, value); }
        }

        public PlotModel PlotModel
        {
            get { return this.plotModel; }
            // Unlike the other properties, this raises PropertyChanged with no equality check,
            // because SetPlotView assigns the same mutated instance again and an equality check
            // would suppress the notice.
            set
            {
                this.plotModel = value;
                this.RaisePropertyChanged();
            }
        }

        public StatisticsData StatisticsData
        {
            get
            {
                return this.statisticsData;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.statisticsData, value);
            }
        }

        public StatisticsPagesEnum StatisticType
        {
            get
            {
                return statisticType;
            }

            set
            {
                this.statisticType = value;
                // Reads the fill color from the application resources; an enum value not listed
                // here leaves the previous color in place.
                switch (statisticType)
                {
                    case StatisticsPagesEnum.Score:
                        plotColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsDriveScoringColor"];
                        break;
                    case StatisticsPagesEnum.Efficiency:
                        plotColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsEfficiencyColor"];
                        break;
                    case StatisticsPagesEnum.Consumption:
                        plotColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsConsumptionColor"];
                        break;
                    case StatisticsPagesEnum.Distance:
                        plotColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsDistanceColor"];
                        break;
                    case StatisticsPagesEnum.Ranking:
                        plotColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsRankingColor"];
                        break;
                }
            }
        }

        /// <summary>
        /// Each appearance resets the view to the monthly period. A chosen month is kept and
        /// reloaded; a week or year number gives way to the current month, which the calendar
        /// shows when its period changes.
        /// </summary>
        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
            if (this.DateShownKind != DateBy.Monthly)
                this.Filter = DateTime.Now.Month;
            // Keeps the period picker in step with DateShownKind by storing the Monthly value as
            // the selected tag.
            this.SelectedTag = (int)DateBy.Monthly;
            this.DateShownKind = DateBy.Monthly;
            await this.LoadDataToSetPlotModel();
        }

        protected override void InitializeCommand()
        {
            base.InitializeCommand();
            // Assigned to the backing fields, so no PropertyChanged is raised for the command
            // properties.
            this.selectedTagCommand = ReactiveCommand.Create<int>(this.SelectedTagCommandExecute);
            this.changedDateCommand = ReactiveCommand.CreateFromTask<DateTime>(async (date) =>
            {
                await this.ChangedDateCommandExecute(date);
            });
        }

        private void SelectedTagCommandExecute(int selectedTag)
        {
            // Only changes the period kind; no data is fetched, and Filter keeps its old value
            // until a date arrives through ChangedDateAsyncCommand.
            this.DateShownKind = (DateBy)selectedTag;
        }

        private async Task ChangedDateCommandExecute(DateTime date)
        {
            // Clears first so the old curve is not shown while the new request is pending.
            this.ClearPlotModel();
            switch (DateShownKind)
            {
                case DateBy.Week:
                    // The date is reduced to the number the API expects for the current period
                    // kind; for example, a date in March gives 3 under Monthly, and under Year it
                    // gives the four-digit year.
                    this.Filter = CommonFunctions.GetWeekNumber(date);
                    break;
                case DateBy.Monthly:
                    this.Filter = date.Month;
                    break;
                case DateBy.Year:
                    this.Filter = date.Year;
                    break;
            }

            await this.LoadDataToSetPlotModel();
        }

        private async Task LoadDataToSetPlotModel()
        {
            this.IsBusy = true;
            // A null response and a null Content both give null here.
            StatisticsData statisticsData =
                (await this.webApiProvider.ApiUser.GetStatistics(this.StatisticType.ToString(), (int)this.DateShownKind, this.Filter))?
                .Content;
            // On no data, only the busy flag is reset: StatisticsData keeps its previous value,
            // and a chart cleared by ClearPlotModel stays cleared.
            if (statisticsData == null)
            {
                this.IsBusy = false;
                return;
            }

            string differenceUpDownText = string.Empty;
            double differenceValue = 0;
            // The difference is always non-negative, and equal averages take the else branch,
            // showing the down text with 0; for example, average 7.5 against 8.25 last period
            // gives down 0.75.
            if (statisticsData.AverageValue > statisticsData.LastPeriodAverageValue)
            {
                differenceUpDownText = Localization.GetText("DifferenceUp");
                differenceValue = (statisticsData.AverageValue - statisticsData.LastPeriodAverageValue);
            }
            else
            {
                differenceUpDownText = Localization.GetText("DifferenceDown");
                differenceValue = (statisticsData.LastPeriodAverageValue - statisticsData.AverageValue);
            }

            // The last word is the localized text keyed by the period kind's enum name. Math.Round
            // with two digits rounds midpoints to even by default, so 0.125 becomes 0.12.
            statisticsData.ResumeText = $"{differenceUpDownText} {Math.Round(differenceValue, 2)} {Localization.GetText("FromLast")} {Localization.GetText(this.DateShownKind.ToString())}";
            this.StatisticsData = statisticsData;
            this.IsBusy = false;
            // The chart is rebuilt only after StatisticsData is set and the busy flag is cleared.
            SetPlotView(this.TransformPlotData(this.StatisticsData));
        }

        private void SetPlotView(AreaSeries areaSerie)
        {
            // The first call builds a transparent, borderless model with no legend. The date axis
            // is added before the hidden value axis so that it is Axes[0], which the other methods
            // cast to DateTimeAxis.
            if (this.plotModel == null)
            {
                this.plotModel = new PlotModel
                {
                    PlotAreaBorderThickness = new OxyThickness(0),
                    PlotAreaBorderColor = OxyColors.Transparent,
                    PlotAreaBackground = OxyColors.Transparent,
                    Background = OxyColors.Transparent,
                    IsLegendVisible = false,
                    PlotMargins = new OxyThickness(0),
                    Padding = new OxyThickness(0, 0, 0, 30)
                };

                DateTimeAxis dateAxis = new OxyPlot.Axes.DateTimeAxis
                {
                    Position = OxyPlot.Axes.AxisPosition.Bottom,
                    MajorGridlineStyle = OxyPlot.LineStyle.Solid,
                    MinorGridlineStyle = OxyPlot.LineStyle.None,
                    TickStyle = TickStyle.None,
                    IsPanEnabled = false,
                    IsZoomEnabled = false,
                    TextColor = OxyColors.White,
                    MajorGridlineColor = OxyColor.FromAColor(150, OxyColors.LightGray),
                    MajorTickSize = 0
                };
                plotModel.Axes.Add(dateAxis);

                var valueAxis = new OxyPlot.Axes.LinearAxis
                {
                    Position = OxyPlot.Axes.AxisPosition.Left,
                    IsAxisVisible = false,
                    IsPanEnabled = false,
                    IsZoomEnabled = false
                };

                plotModel.Axes.Add(valueAxis);
            }
            else
            {
                (plotModel.Axes.FirstOrDefault() as DateTimeAxis).IsAxisVisible = true;
                (plotModel.Series.FirstOrDefault() as AreaSeries).Points.Clear();
                plotModel.Series.RemoveAt(0);
            }

            // Needs the date axis to exist and reads DateShownKind, so labels follow the period
            // kind of the data just loaded.
            SetPlotAxis();
            plotModel.Series.Add(areaSerie);
            // Reassigning the same instance raises the change notice for bindings, and
            // InvalidatePlot(true) makes OxyPlot re-read the series points.
            this.PlotModel = plotModel;
            this.PlotModel.InvalidatePlot(true);

        }

        private AreaSeries TransformPlotData(StatisticsData statisticsData)
        {
            // The series has no outline, is smoothed with a canonical spline, and is filled with
            // the color chosen by StatisticType.
            AreaSeries areaSeries = new AreaSeries
            {
                StrokeThickness = 0,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline,
                Fill = this.plotColor.ToOxyColor()
            };

            if (statisticsData.PlotPoints != null)
            {
                foreach (PlotPoint plotPoint in statisticsData.PlotPoints)
                {
                    // Dates become DateTimeAxis values (days as doubles) so the points line up
                    // with the date axis; a null PlotPoints list gives an empty series.
                    areaSeries.Points.Add(new DataPoint(DateTimeAxis.ToDouble(plotPoint.Date), plotPoint.Data));
                }
            }

            return areaSeries;
        }

        private void ClearPlotModel()
        {
            // There is nothing to clear before the first chart has been drawn.
            if (this.plotModel == null || this.plotModel.Series == null || !this.plotModel.Series.Any())
            {
                return;
            }

            AreaSeries areaSeries = this.plotModel.Series.FirstOrDefault() as AreaSeries;
            areaSeries.Points.Clear();
            // Replaces the data with two points at x = 0 (y 0 and y 1) while the date axis is
            // hidden, so the old curve disappears until new data arrives.
            areaSeries.Points.Add(new DataPoint(0, 0));
            areaSeries.Points.Add(new DataPoint(0, 1));

            (plotModel.Axes.FirstOrDefault() as DateTimeAxis).IsAxisVisible = false;
            this.PlotModel.InvalidatePlot(true);
        }

        private void SetPlotAxis()
        {
            // DateTimeAxis steps are counted in days, so Week gives one label per day, Monthly one
            // every 7 days, and Year one every 30 days, which only approximates month starts.
            var dateTimeAxis = plotModel.Axes.FirstOrDefault() as DateTimeAxis;
            switch (DateShownKind)
            {
                case DateBy.Week:
                    dateTimeAxis.IntervalType = DateTimeIntervalType.Days;
                    dateTimeAxis.MinorIntervalType = DateTimeIntervalType.Days;
                    dateTimeAxis.StringFormat = "ddd";
                    dateTimeAxis.MajorStep = 1;
                    // LabelFormatter is reset wherever it is not used, because the Monthly
                    // formatter would otherwise keep overriding StringFormat.
                    dateTimeAxis.LabelFormatter = null;
                    break;
                case DateBy.Monthly:
                    dateTimeAxis.IntervalType = DateTimeIntervalType.Weeks;
                    dateTimeAxis.MinorIntervalType = DateTimeIntervalType.Weeks;
                    dateTimeAxis.StringFormat = string.Empty;
                    dateTimeAxis.LabelFormatter = data =>
                    {
                        var date = DateTimeAxis.ToDateTime(data);
                        // A Monthly label is the localized "Week" text followed by the week number
                        // within the month for that tick date.
                        return Localization.GetText("Week") + CommonFunctions.GetWeekNumberOfMonth(date);
                    };
                    dateTimeAxis.MajorStep = 7;
                    break;
                case DateBy.Year:
                    dateTimeAxis.IntervalType = DateTimeIntervalType.Months;
                    dateTimeAxis.MinorIntervalType = DateTimeIntervalType.Months;
                    dateTimeAxis.MajorStep = 30;
                    dateTimeAxis.StringFormat = "MMM";
                    dateTimeAxis.LabelFormatter = null;
                    break;
                default:
                    // Intervals and MajorStep are not reset here, so they keep the values from the
                    // previous period kind.
                    dateTimeAxis.StringFormat = string.Empty;
                    dateTimeAxis.LabelFormatter = null;
                    break;
            }
        }
    }
}
