/*
 * Builds a tabbed statistics screen whose tabs depend on the enabled mode settings and are added
 * on first appearance. Each tab change is passed to the view model's CurrentTab. On disappearing,
 * the drive scoring tab, if present, has DisposeElement called on it.
 */
using ReactiveUI.XamForms;
using SmartTracker.Common;
using SmartTracker.Resx;
using SmartTracker.ViewModels.Statistics;
using SmartTracker.Views.Base;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Statistics
{
    public partial class StatisticsView : BaseReactiveTabbedView<StatisticsViewModel>
    {
        /// <summary>
        /// Set after the first OnAppearing so tabs are not appended again each time the page
        /// reappears.
        /// </summary>
        private bool loaded;
        public StatisticsView()
        {
            this.InitializeComponent();
            this.BarBackgroundColor = (Color)Application.Current.Resources["TabColor"];
        }
        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            ViewModel.CurrentTab = CurrentPage;
        }
        protected override void OnAppearing()
        {
            if (!loaded)
            {
                // Block order sets tab order: with all three settings on, five tabs appear; with
                // none, the page has no tabs.
                if (CommonsSettings.DrivingBehaviourModeEnabled)
                {
                    Children.Add(new StatisticsDriveScoringTabView());
                    Children.Add(new StatisticsEficiencyTabView());
                }
                if (CommonsSettings.TrackerDriverModeEnabled)
                {
                    Children.Add(new StatisticsConsumptionTabView());
                    Children.Add(new StatisticsDistanceTabView());

                }
                if (CommonsSettings.GamificationModeEnabled)
                {
                    Children.Add(new StatisticsRankingTabView());
                }
                loaded = true;
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Matches the exact type only, so a subclass is not found; the result is null when
            // driving behaviour mode is off.
            var statisticsTabView=(StatisticsDriveScoringTabView)Children.FirstOrDefault(x=>x.GetType()==typeof(StatisticsDriveScoringTabView));
            if(statisticsTabView!=null)
            {
                statisticsTabView.DisposeElement();
            }
        }
    }
}
