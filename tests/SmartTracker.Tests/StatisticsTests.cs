using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android;
using OxyPlot.Series;
using Refit;
using SmartTracker.Enums;
using SmartTracker.Services;
using SmartTracker.ViewModels.Statistics;
using Tracker.Common.Models.Api.StatisticsView;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xunit;
using Device = SmartTracker.Host.Device;

namespace SmartTracker.Tests
{
    // Job: menu → Statistics; the score tab loads its month, then the user picks years and moves back to the seed's year.
    [Collection("App")]
    public class StatisticsJobTests
    {
        static T Tab<T>(Func<StatisticsDriveScoringTabViewModel, T> read) => Device.OnMain(() =>
            read((StatisticsDriveScoringTabViewModel)((TabbedPage)AndroidDevice.ShownPages.Last(p => p is TabbedPage)).Children[0].BindingContext));

        [Fact]
        public void ScoreTabShowsThePeriodAndItsChangeAndMovesBetweenPeriods()
        {
            TrackerTests.LogIn();
            Assert.Null(Device.Tap("BtnNavigateToStatistics"));
            Assert.True(Device.WaitFor("StatisticsDriveScoringTabView", TimeSpan.FromSeconds(10)));
            // The seed's driver has one trip in January 2025 (score 90) and one in the December before (70).
            Assert.True(TrackerTests.Eventually(() => Device.Screen().Contains("LblTextDifferenceFromLast: Up 20 from last month"), 10));
            var tabs = Device.OnMain(() => ((TabbedPage)AndroidDevice.ShownPages.Last(p => p is TabbedPage)).Children.ToList());
            Assert.Equal(5, tabs.Count);
            foreach (var tab in tabs.Skip(1).Append(tabs[0]))
            {
                Device.OnMain(() => ((TabbedPage)tab.Parent).CurrentPage = tab);
                Assert.True(TrackerTests.Eventually(() => Device.Screen().Contains($"page: {tab.GetType().Name}") && Device.Screen().Contains(" from last month"), 10));
            }

            Assert.Null(Device.Tap("LblTag2"));
            // The calendar takes the year mode from the view model through the main loop; a tap before that moves a month.
            Assert.True(TrackerTests.Eventually(() => Tab(vm => vm.Filter) == DateTime.Now.Year && Device.Screen().Contains(" from last year")
                && Device.OnMain(() => tabs[0].FindByName<SmartTracker.Views.Controls.HorizontalCalendar>("HorizontalCalendar").DateShownType) == DateBy.Year, 10));
            for (var year = DateTime.Now.Year; year > 2025; year--)
            {
                Assert.Null(Device.Tap("ChevronLeft"));
                Assert.True(TrackerTests.Eventually(() => Tab(vm => vm.Filter) == year - 1, 10));
            }

            Assert.True(TrackerTests.Eventually(() => Device.Screen().Contains("LblTextDifferenceFromLast: Up 20 from last year"), 10));
            Assert.Contains("LblValueFromLast: 90", Device.Screen());
            Assert.Equal(new[] { 90.0 }, Tab(vm => ((AreaSeries)vm.PlotModel.Series.Single()).Points.Select(p => p.Y).ToArray()));
        }
    }

    // Rules of a statistics tab: which period it asks the server for, and the summary it writes.
    public class StatisticsTests
    {
        static readonly DateTime Friday = new DateTime(2025, 1, 31);

        static StatisticsDriveScoringTabViewModel Tab(List<object[]> asked, params StatisticsData[] answers)
        {
            var queue = new Queue<StatisticsData>(answers);
            var api = Fake.Of<IApiUserMethods>((m, a) =>
            {
                asked?.Add(a);
                var data = queue.Count > 0 ? queue.Dequeue() : null;
                return Task.FromResult(data == null ? null : new ApiResponse<StatisticsData>(new HttpResponseMessage(HttpStatusCode.OK) { RequestMessage = new HttpRequestMessage() }, data, new RefitSettings()));
            });
            var services = new FakeServices();
            services.Map[typeof(IWebApiProvider)] = Fake.Of<IWebApiProvider>((m, a) => m.Name == "get_ApiUser" ? api : null);
            return new StatisticsDriveScoringTabViewModel(services);
        }

        [Theory]
        [InlineData(DateBy.Week, 5)]
        [InlineData(DateBy.Monthly, 1)]
        [InlineData(DateBy.Year, 2025)]
        public async Task ChosenDateIsAskedAsTheNumberOfItsWeekMonthOrYear(DateBy kind, int filter)
        {
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            var asked = new List<object[]>();
            var tab = Tab(asked);

            await tab.SelectedTagCommand.Execute((int)kind);
            await tab.ChangedDateAsyncCommand.Execute(Friday);

            Assert.Equal(new object[] { "Score", (int)kind, filter }, asked.Single());

            // Shown again, the tab asks for a month: the chosen one, else the current one.
            await tab.AppearingAsync();
            Assert.Equal(new object[] { "Score", (int)DateBy.Monthly, kind == DateBy.Monthly ? filter : DateTime.Now.Month }, asked.Last());
        }

        [Theory]
        [InlineData(7.5, 6, "DifferenceUp", "1.5")]
        [InlineData(6, 6, "DifferenceDown", "0")]
        public async Task SummarySaysUpOrDownAndByHowMuchFromTheLastPeriod(double average, double last, string word, string difference)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var tab = Tab(null, new StatisticsData { AverageValue = average, LastPeriodAverageValue = last, PlotPoints = new List<PlotPoint> { new PlotPoint { Date = Friday, Data = average } } });
            tab.DateShownKind = DateBy.Monthly;

            await tab.ChangedDateAsyncCommand.Execute(Friday);

            Assert.Equal($"{Localization.GetText(word)} {difference} {Localization.GetText("FromLast")} {Localization.GetText("Monthly")}", tab.StatisticsData.ResumeText);
            Assert.Single(((AreaSeries)tab.PlotModel.Series.Single()).Points);
        }

        [Fact]
        public async Task NoAnswerKeepsTheLastSummary()
        {
            var data = new StatisticsData { AverageValue = 3, PlotPoints = new List<PlotPoint>() };
            var tab = Tab(null, data);
            await tab.ChangedDateAsyncCommand.Execute(Friday);

            await tab.ChangedDateAsyncCommand.Execute(Friday.AddMonths(-1));

            Assert.Same(data, tab.StatisticsData);
            Assert.False(tab.IsBusy);
        }
    }

    // Test double for an interface: the answer given, else a default (a finished task for async members).
    public class Fake : DispatchProxy
    {
        Func<MethodInfo, object[], object> answer;

        public static T Of<T>(Func<MethodInfo, object[], object> answer = null) where T : class
        {
            var fake = DispatchProxy.Create<T, Fake>();
            ((Fake)(object)fake).answer = answer;
            return fake;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var type = method.ReturnType;
            var result = answer?.Invoke(method, args);
            if (result != null || type == typeof(void))
                return result;
            if (type == typeof(Task))
                return Task.CompletedTask;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GetGenericArguments()).Invoke(null, new[] { Default(type.GetGenericArguments()[0]) });
            return Default(type);
        }

        static object Default(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;
    }

    // The view models' services: the ones given, else fakes.
    public class FakeServices : IDependencyService
    {
        public readonly Dictionary<Type, object> Map = new Dictionary<Type, object>();

        public T Get<T>() where T : class => Map.TryGetValue(typeof(T), out var service) ? (T)service : Fake.Of<T>();
    }
}
