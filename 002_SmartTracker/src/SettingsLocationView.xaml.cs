/*
 * Lets the user pick one of four location service configurations by tapping a grid. Each tap runs
 * the action AnimationTap builds: it scales the tapped grid from 0 to 0.9, then stores the choice
 * in ViewModel.SelectedConfiguration and resets the other grids. CreateBindings wires the send
 * button and the tap recognizers, and OnAppearing replays the animation for the stored
 * configuration.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;

using SmartTracker.ViewModels.Settings;
using SmartTracker.Views.Base;

using Tracker.Common.Enums.Api;


namespace SmartTracker
{
    public partial class SettingsLocationView : BaseReactiveContentPage<SettingsLocationViewModel>
    {
        public SettingsLocationView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Maps the stored configuration to its grid; a value outside the four known cases
            // leaves selectedGrid null.
            Grid selectedGrid = null;
            switch (ViewModel.SelectedConfiguration)
            {
                case LocationServiceConfiguration.Default:
                    selectedGrid = GridDefaultConfiguration;
                    break;
                case LocationServiceConfiguration.Low:
                    selectedGrid = GridLowConfiguration;
                    break;
                case LocationServiceConfiguration.High:
                    selectedGrid = GridHighConfiguration;
                    break;
                case LocationServiceConfiguration.Custom:
                    selectedGrid = GridCustomConfiguration;
                    break;
                default:
                    break;
            }

            // Calling the returned action at once, with an unused null argument, plays the same
            // animation and assignment a tap would.
            this.AnimationTap(selectedGrid, ViewModel.SelectedConfiguration)(null);
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // The binding joins registerDisposable, so disposing that set releases it.
            registerDisposable.Add(this.BindCommand(ViewModel, vm => vm.SendCommand, v => v.BtnSend));

            // Each command wraps the action for its grid; the command parameter arrives as obj and
            // is ignored.
            var defaultTapGestureRecognizer = new TapGestureRecognizer
            {
                Command = new Command(this.AnimationTap(GridDefaultConfiguration, LocationServiceConfiguration.Default))
            };
            var highTapGestureRecognizer = new TapGestureRecognizer
            {
                Command = new Command(this.AnimationTap(GridHighConfiguration, LocationServiceConfiguration.High))
            };
            var lowTapGestureRecognizer = new TapGestureRecognizer
            {
                Command = new Command(this.AnimationTap(GridLowConfiguration, LocationServiceConfiguration.Low))
            };
            var customTapGestureRecognizer = new TapGestureRecognizer
            {
                Command = new Command(this.AnimationTap(GridCustomConfiguration, LocationServiceConfiguration.Custom))
            };

            // Each activation replaces the recognizers of the one before, so a tap runs once.
            GridDefaultConfiguration.GestureRecognizers.Clear();
            GridDefaultConfiguration.GestureRecognizers.Add(defaultTapGestureRecognizer);
            GridHighConfiguration.GestureRecognizers.Clear();
            GridHighConfiguration.GestureRecognizers.Add(highTapGestureRecognizer);
            GridLowConfiguration.GestureRecognizers.Clear();
            GridLowConfiguration.GestureRecognizers.Add(lowTapGestureRecognizer);
            GridCustomConfiguration.GestureRecognizers.Clear();
            GridCustomConfiguration.GestureRecognizers.Add(customTapGestureRecognizer);

            return base.CreateBindings(registerDisposable);
        }

        /// <summary>
        /// Builds the tap handler rather than running it, so gesture commands and OnAppearing share
        /// it.
        /// </summary>
        Action<object> AnimationTap(Grid grid, LocationServiceConfiguration locationConfiguration)
        {
            return (obj) =>
            {
                // Animations are named by the grid's Id, so tapping the same grid again aborts its
                // running animation, while other grids' animations continue.
                this.AbortAnimation(grid.Id.ToString());
                new Animation(
                    (x) =>
                    {
                        // Over 250 ms with cubic easing, x runs from 0 to 0.9, so the grid grows
                        // from nothing to nine tenths of its size.
                        grid.Scale = x;
                    },
                    0, 0.9
                ).Commit(this, grid.Id.ToString(), length: 250, easing: Easing.CubicInOut,
                         finished: (x, y) =>
                         {
                             // For example, tapping Low sets SelectedConfiguration to Low once the
                             // animation finishes; Default, High and Custom then take the value
                             // the callback receives, while Low keeps its animated scale.
                             ViewModel.SelectedConfiguration = locationConfiguration;

                             if (locationConfiguration != LocationServiceConfiguration.Default)
                                 GridDefaultConfiguration.Scale = x;
                             if (locationConfiguration != LocationServiceConfiguration.High)
                                 GridHighConfiguration.Scale = x;
                             if (locationConfiguration != LocationServiceConfiguration.Low)
                                 GridLowConfiguration.Scale = x;
                             if (locationConfiguration != LocationServiceConfiguration.Custom)
                                 GridCustomConfiguration.Scale = x;
                         }
                );
            };
        }
    }
}
