/*
 * Lists trips and turns a tap on one into navigation. The tapped item is passed to the view
 * model's detail command, and then the selection is cleared so the same trip can be tapped again.
 * The tap handler is attached on appearing and detached on disappearing. The trip list arrives
 * through a one-way binding registered in CreateBindings.
 */
using System.Windows.Input;
using Xamarin.Forms;
using SmartTracker.Views.Base;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using SmartTracker.ViewModels.Trips;
using ReactiveUI;
using System.Reactive.Disposables;

namespace SmartTracker.Views.Trips
{
    public partial class TripsView : BaseReactiveContentPage<TripsViewModel>
    {
        public TripsView()
        {
            InitializeComponent();
        }

        void LstTrips_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ICommand)ViewModel.NavigateToDetailCommand).Execute(e.SelectedItem);

            // The selection is cleared after the command runs, so no row is highlighted when the
            // user comes back to the list.
            LstTrips.SelectedItem = null;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable
                .Add(
                    // List of Trips
                   this.OneWayBind(ViewModel, vm => vm.TripList, v => v.LstTrips.ItemsSource));

            return base.CreateBindings(registerDisposable);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LstTrips.ItemSelected += LstTrips_ItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaching here keeps a page that has appeared several times from running the command
            // once for each extra handler on a single tap.
            LstTrips.ItemSelected -= LstTrips_ItemSelected;
        }
    }


}
