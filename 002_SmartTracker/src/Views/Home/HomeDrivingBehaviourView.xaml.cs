/*
 * Shows a driving-behaviour summary: three circular progress gauges for score, overspeed and idle,
 * plus labels for penalties, efficiency and the distance unit, all one-way bound to the view
 * model's Data. Once attached, the view finds the enclosing HomeView three parents up and watches
 * its CurrentView. It calls the view model's appearing method when this view model becomes current
 * and its disappearing method when another one does.
 */
using ReactiveUI;
using SmartTracker.Helpers.Translate;
using SmartTracker.ViewModels.Base;
using SmartTracker.ViewModels.Home;
using SmartTracker.Views.Base;
using System;
using System.Threading.Tasks;
using Tracker.Common.Enums.Units;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Home
{
    public partial class HomeDrivingBehaviourView : BaseReactiveContentView<HomeDrivingBehaviourViewModel>
    {
        public HomeDrivingBehaviourView()
        {
            InitializeComponent();
            // All three gauges share one background colour resource, but only the score gauge uses
            // the primary fore colour; idle and overspeed both use the secondary one.
            CprYourScore.BackColor = (Color)Application.Current.Resources["CircleProgressBackgroundBoxColor"];
            CprIdle.BackColor = (Color)Application.Current.Resources["CircleProgressBackgroundBoxColor"];
            CprOverspeed.BackColor = (Color)Application.Current.Resources["CircleProgressBackgroundBoxColor"];

            CprYourScore.ForeColor = (Color)Application.Current.Resources["HomeDrivingPrimaryCircleProgressColor"];
            CprIdle.ForeColor = (Color)Application.Current.Resources["HomeDrivingSecondaryCircleProgressColor"];
            CprOverspeed.ForeColor = (Color)Application.Current.Resources["HomeDrivingSecondaryCircleProgressColor"];
        }

        protected override void CreateBindings()
        {
            base.CreateBindings();
            // Each metric drives both the gauge's fill value and its caption text, so the two
            // always show the same number.
            this.OneWayBind(this.ViewModel, vm => vm.Data.Score, v => v.CprYourScore.Value);
            this.OneWayBind(this.ViewModel, vm => vm.Data.Overspeed, v => v.CprOverspeed.Value);
            this.OneWayBind(this.ViewModel, vm => vm.Data.Idle, v => v.CprIdle.Value);

            // Score text shows the raw number, while overspeed and idle pass through FormatPercent
            // first.
            this.OneWayBind(this.ViewModel, vm => vm.Data.Score, v => v.CprYourScore.Text);
            this.OneWayBind(this.ViewModel, vm => vm.Data.Overspeed, v => v.CprOverspeed.Text, x => FormatPercent(x));
            this.OneWayBind(this.ViewModel, vm => vm.Data.Idle, v => v.CprIdle.Text, x => FormatPercent(x));

            this.OneWayBind(this.ViewModel, vm => vm.Data.PenaltyEveryKm, v => v.LblDrivingPenaltyKm.Text);
            this.OneWayBind(this.ViewModel, vm => vm.Data.PenaltyEveryHours, v => v.LblDrivingPenaltyHour.Text);
            this.OneWayBind(this.ViewModel, vm => vm.Data.Efficiency, v => v.LblDrivingCarbonFootprint.Text);

            // The unit value is converted to display text by TranslateUnit before it reaches the
            // label.
            this.OneWayBind(this.ViewModel, vm => vm.DistanceUnit, v => v.LblDistanceUnit.Text, TranslateUnit.Instance.Translate);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Matches only when this view sits exactly three levels below a HomeView; at any other
            // depth no subscription is made, so appearing and disappearing are never triggered
            // from here.
            if (this.Parent?.Parent?.Parent is HomeView homeView)
            {
                homeView.WhenAnyValue(pv => pv.CurrentView)
                 .Subscribe(async value => await CurrentPageChanged(value));
            }
        }

        private async Task CurrentPageChanged(BaseReactiveViewModel currentView)
        {
            if (currentView == null)
                return;

            // An exact type match, so a subclass of HomeDrivingBehaviourViewModel as current view
            // counts as leaving; a null current view is ignored rather than treated as leaving.
            if (currentView.GetType() == typeof(HomeDrivingBehaviourViewModel))
            {
                await this.ViewModel.AppearingAsync();
            }
            else
            {
                await this.ViewModel.DissapearingAsync();
            }
        }

        private string FormatPercent(int x)
        {
            // For example, 12 becomes "12%".
            return string.Format("{0}%", x);
        }
    }
}
