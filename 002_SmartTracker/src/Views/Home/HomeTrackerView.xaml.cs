/*
 * Builds the tracker dashboard panel, whose six stat tiles and their backgrounds start invisible
 * and are only set up once the enclosing HomeView reports a HomeTrackerViewModel as its current
 * view. When its parent is set, the panel subscribes to the CurrentView of the ancestor three
 * levels up. On the first match it adopts that view model, binds its units, totals and last trip
 * to labels and the trip control, and starts staggered fade-ins. Every later match calls
 * AppearingAsync, and any other non-null view calls DissapearingAsync on the adopted view model.
 */
using ReactiveUI;
using SmartTracker.Utils;
using SmartTracker.ViewModels.Home;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SmartTracker.ViewModels.Base;
using SmartTracker.Views.Base;

namespace SmartTracker.Views.Home
{
    public partial class HomeTrackerView : BaseReactiveContentView<HomeTrackerViewModel>
    {
        /// <summary>
        /// Set after the first matching view arrives, so bindings, view model assignment and
        /// animations happen once, while AppearingAsync still runs on each activation.
        /// </summary>
        bool isInitialized;

        public HomeTrackerView()
        {
            InitializeComponent();

            // Every tile and its background starts fully transparent so that ExecuteAnimations can
            // fade each from 0 to 1 without a visible flash first.
            this.GridIdle.Opacity = 0;
            this.RndIdle.Opacity = 0;

            this.GridTime.Opacity = 0;
            this.RndTime.Opacity = 0;

            this.StackTrips.Opacity = 0;
            this.RndTrips.Opacity = 0;

            this.GridDistance.Opacity = 0;
            this.RndDistance.Opacity = 0;

            this.StackPenalties.Opacity = 0;
            this.RndPenalties.Opacity = 0;

            this.GridConsumption.Opacity = 0;
            this.RndConsumption.Opacity = 0;
        }

        /// <summary>
        /// The subscription is made here because the HomeView ancestor is only reachable once
        /// parents are set. If the third ancestor is not a HomeView, the null-conditional chain
        /// makes the whole statement do nothing.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            (this.Parent?.Parent?.Parent as HomeView)?.WhenAnyValue(pv => pv.CurrentView)
                .Subscribe(async (value) => await CurrentPageChanged(value));
        }


        /// <summary>
        /// Runs for each CurrentView value the HomeView emits, including the first one the
        /// subscription delivers. Null values are ignored.
        /// </summary>
        async Task CurrentPageChanged(BaseReactiveViewModel currentView)
        {
            if (currentView == null)
                return;

            // Compares exact runtime types, so a subclass of HomeTrackerViewModel does not count
            // as this page.
            if (currentView.GetType() == typeof(HomeTrackerViewModel))
            {

                if (!isInitialized)
                {
                    this.ViewModel = currentView as HomeTrackerViewModel;
                    this.CreateViewModelBindings();
                    ExecuteAnimations();
                    isInitialized = true;
                }
                // Comes after the bindings so that anything the view model loads on appearing
                // already reaches the labels.
                await this.ViewModel.AppearingAsync();
            }
            else
            {
                await this.ViewModel.DissapearingAsync();
            }
        }

        /// <summary>
        /// Totals are turned into label text with ToString. The idle units label shares TimeUnits
        /// with the time label.
        /// </summary>
        void CreateViewModelBindings()
        {
            this.OneWayBind(this.ViewModel, vm => vm.TimeUnits, v => v.LblTimeUnits.Text);
            this.OneWayBind(this.ViewModel, vm => vm.TimeUnits, v => v.LblIdleUnits.Text);
            this.OneWayBind(this.ViewModel, vm => vm.DistanceUnits, v => v.LblDistanceUnits.Text);
            this.OneWayBind(this.ViewModel, vm => vm.ConsumptionUnits, v => v.LblConsumptionUnits.Text);

            this.OneWayBind(this.ViewModel, vm => vm.Data.TotalPenalties, v => v.LblPenaltiesValue.Text, vmVal => vmVal.ToString());
            this.OneWayBind(this.ViewModel, vm => vm.Data.TotalDistance, v => v.LblDistanceValue.Text, vmVal => vmVal.ToString());
            this.OneWayBind(this.ViewModel, vm => vm.Data.TotalIdle, v => v.LblIdleValue.Text, vmVal => vmVal.ToString());
            this.OneWayBind(this.ViewModel, vm => vm.Data.TotalTime, v => v.LblTimeValue.Text, vmVal => vmVal.ToString());
            this.OneWayBind(this.ViewModel, vm => vm.Data.TotalConsumption, v => v.LblConsumptionValue.Text, vmVal => vmVal.ToString());
            this.OneWayBind(this.ViewModel, vm => vm.Data.TotalTrips, v => v.LblTripsValue.Text, vmVal => vmVal.ToString());

            // The last trip becomes the trip control's binding context, and tapping it runs the
            // view model's detail navigation command.
            this.OneWayBind(this.ViewModel, vm => vm.Data.LastTrip, v => v.TripControl.BindingContext);
            this.OneWayBind(this.ViewModel, vm => vm.NavigateToDetailCommand, v => v.TripControl.TapCommand);

        }

        void ExecuteAnimations()
        {
            var animationGridIdle = new Animation(x => this.GridIdle.Opacity = x, 0, 1);
            var animationPanelIdle = new Animation(x => this.RndIdle.Opacity = x, 0, 1);

            var animationGridTime = new Animation(x => this.GridTime.Opacity = x, 0, 1);
            var animationPanelTime = new Animation(x => this.RndTime.Opacity = x, 0, 1);

            var animationGridTrips = new Animation(x => this.StackTrips.Opacity = x, 0, 1);
            var animationPanelTrips = new Animation(x => this.RndTrips.Opacity = x, 0, 1);

            var animationGridDistance = new Animation(x => this.GridDistance.Opacity = x, 0, 1);
            var animationPanelDistance = new Animation(x => this.RndDistance.Opacity = x, 0, 1);

            var animationGridPenalties = new Animation(x => this.StackPenalties.Opacity = x, 0, 1);
            var animationPanelPenalties = new Animation(x => this.RndPenalties.Opacity = x, 0, 1);

            var animationGridConsumption = new Animation(x => this.GridConsumption.Opacity = x, 0, 1);
            var animationPanelConsumption = new Animation(x => this.RndConsumption.Opacity = x, 0, 1);

            var animationTitleLastTrip = new Animation(x => this.StackTitleLastTrip.TranslationY = x, 250, 0);

            // Random.Next excludes the upper bound, so each fade lasts from 250 to 3999 ms. For
            // example, a draw of 1200 runs 1200 ms at one 16 ms frame step, about 75 frames.
            // Because the tiles end at different times, they appear staggered.
            var min = 250;
            var max = 4000;

            // Seeded from the truncated tick count, so each run draws a different set of
            // durations.
            var rnd = new Random((int)DateTime.UtcNow.Ticks);
            uint animationLength = (uint)rnd.Next(min, max);
            // Each Commit uses its own name on this view, so the twelve fades run alongside each
            // other. A null easing gives a linear fade, and there is no finish callback.
            animationGridIdle.Commit(this, "animationGridIdle", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationPanelIdle.Commit(this, "animationPanelIdle", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationGridTime.Commit(this, "animationGridTime", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationPanelTime.Commit(this, "animationPanelTime", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationGridTrips.Commit(this, "animationGridTrips", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationPanelTrips.Commit(this, "animationPanelTrips", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationGridDistance.Commit(this, "animationGridDistance", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationPanelDistance.Commit(this, "animationPanelDistance", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationGridPenalties.Commit(this, "animationGridPenalties", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationPanelPenalties.Commit(this, "animationPanelPenalties", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationGridConsumption.Commit(this, "animationGridConsumption", 16, animationLength, null, null);

            animationLength = (uint)rnd.Next(min, max);
            animationPanelConsumption.Commit(this, "animationPanelConsumption", 16, animationLength, null, null);

            // The last-trip title slides up from 250 units below to 0 over a fixed 500 ms with
            // SinOut easing. Its finish callback sets TranslationY to exactly 0.
            animationTitleLastTrip.Commit(this, "animationTitleLastTrip", 16, 500, Easing.SinOut, (x, z) => { this.StackTitleLastTrip.TranslationY = 0; }, null);
        }
    }
}
