/*
 * Displays one trip: a map image, summary labels, and a step list whose header and footer both
 * carry the trip object. Every value is pushed from the view model in CreateBindings. The map URL
 * is turned into an image source, and the numeric figures are formatted with a unit tag by a
 * shared converter helper. Step rows clear their selection on tap, through a handler hooked only
 * while the page is visible.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using SmartTracker.Views.Base;
using SmartTracker.ViewModels.Trips;
using SmartTracker.Converters;
using SmartTracker.Helper;
using Tracker.Common.Models.Api.TripViews;
using System.Reactive.Disposables;

namespace SmartTracker.Views.Trips
{
    public partial class TripDetailView : BaseReactiveContentPage<TripDetailViewModel>
    {
        public TripDetailView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            StepList.ItemSelected += StepList_ItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            StepList.ItemSelected -= StepList_ItemSelected;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable
               .Add(
                   // Bind the map image
                   this.OneWayBind(ViewModel, vm => vm.Trip.MapImageUrl,
                   v => v.ImgMap.Source, ImageFromUrlConverter));

            // Header and Footer each receive the Trip object itself through a two-way Bind, unlike
            // the other bindings in this method, which are one-way.
            registerDisposable.Add(
               // Detail of Trip
               this.Bind(ViewModel, vm => vm.Trip, v => v.StepList.Header));

            registerDisposable.Add(
               // List of steps
               this.OneWayBind(ViewModel, vm => vm.StepTrips, v => v.StepList.ItemsSource));

            registerDisposable.Add(
               // Footer 
               this.Bind(ViewModel, vm => vm.Trip, v => v.StepList.Footer));

            // Distance, consumption and consumption per kilometre pass through the unit helper
            // with their own unit tag, while duration goes to its label unchanged.
            registerDisposable.Add(
               this.OneWayBind(ViewModel, vm => vm.Trip.TripDistance, v => v.LblDistance.Text, x => StringWithUnitConverter(x, CommonEnums.Units.Km)));
            registerDisposable.Add(
               this.OneWayBind(ViewModel, vm => vm.Trip.TripTime, v => v.LblDuration.Text));
            registerDisposable.Add(
               this.OneWayBind(ViewModel, vm => vm.Trip.TripConsumption, v => v.LblConsumption.Text, x => StringWithUnitConverter(x, CommonEnums.Units.Consume)));
            registerDisposable.Add(
               this.OneWayBind(ViewModel, vm => vm.Trip.TripConsumptionPerKilometer, v => v.LblConsumptionPerDistance.Text, x => StringWithUnitConverter(x, CommonEnums.Units.ConsumeKilometer)));


            return base.CreateBindings(registerDisposable);
        }

        /// <summary>
        /// A null or empty URL (a trip not loaded yet) gives no image; any other must be absolute.
        /// </summary>
        ImageSource ImageFromUrlConverter(string url)
        {
            // UriKind.Absolute makes new Uri throw UriFormatException for a relative path such as
            // "maps/1.png".
            return string.IsNullOrEmpty(url) ? null : ImageSource.FromUri(new Uri(url, UriKind.Absolute));
        }

        string StringWithUnitConverter(double value, object unit = null)
        {
            // A new converter is made for each value, with the unit sent as the converter
            // parameter and the current culture passed along.
            return (string)new StringWithUnitConverter().Convert(value, typeof(string), unit, System.Globalization.CultureInfo.CurrentCulture);
        }

        void StepList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises ItemSelected again with a null item, and
            // this guard ends that second call at once.
            if (e.SelectedItem == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }
    }
}
