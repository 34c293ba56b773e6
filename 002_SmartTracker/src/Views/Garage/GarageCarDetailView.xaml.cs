/*
 * Shows one selected vehicle as a two-page carousel, with a data page and a map page, plus the
 * vehicle's photo and name. CreateBindings seeds the carousel with the current vehicle and
 * re-seeds it whenever the view model's VehicleSelected changes, while the indicators take the
 * view model's GarageCarDetailViews list. While the page is visible, selecting a carousel position
 * copies the matching GarageCarDetailViews entry into CurrentView, which raises a property change.
 */
using ReactiveUI;
using SmartTracker.Enums;
using SmartTracker.ViewModels.Base;
using SmartTracker.ViewModels.Garage;
using SmartTracker.Views.Base;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Tracker.Common.Models.Api.GarageViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Garage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GarageCarDetailView : BaseReactiveContentPage<GarageCarDetailViewModel>
    {
		private GarageDetailViewEnum currentView;
		private IDisposable subscriptionVehicle;

		public GarageCarDetailView()
        {
            InitializeComponent();
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // Both items carry the same vehicle and differ only by their enum key.
            this.CarouselDataView.ItemsSource = new[]
            {
                new KeyValuePair<GarageDetailViewEnum, VehicleData>(GarageDetailViewEnum.DataDetail, ViewModel.VehicleSelected),
                new KeyValuePair<GarageDetailViewEnum, VehicleData>(GarageDetailViewEnum.MapDetail, ViewModel.VehicleSelected)
            };
            this.CarouselIndicators.ItemsSource = ViewModel.GarageCarDetailViews;
            // The photo URL goes through ImageFromUrlConverter, so a null or empty URL shows the
            // bundled default image.
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.VehicleSelected.PhotoUrl, v => v.ImgCar.Source, x => ImageFromUrlConverter(x)));
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.VehicleSelected.Name, v => v.LblModelCar.Text));
            // WhenAnyValue emits the current value on subscription as well as later changes, so
            // the pair set above is replaced at once with an equal pair.
            registerDisposable.Add(ViewModel.WhenAnyValue(x => x.VehicleSelected).Subscribe(x => UpdateVehicleValue(x)));

            return base.CreateBindings(registerDisposable);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is attached on appearing and detached on disappearing, so repeated
            // visits do not stack handlers.
            this.CarouselDataView.PositionSelected += CarouselView_PositionSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.CarouselDataView.PositionSelected -= CarouselView_PositionSelected;
            subscriptionVehicle?.Dispose();
            subscriptionVehicle = null;
        }

        public GarageDetailViewEnum CurrentView
        {
			get => currentView;
			set
			{
				currentView = value;
				OnPropertyChanged();
			}
		}

        private void UpdateVehicleValue(VehicleData data)
        {
            var newItems = new[]
            {
                new KeyValuePair<GarageDetailViewEnum, VehicleData>(GarageDetailViewEnum.DataDetail, data),
                new KeyValuePair<GarageDetailViewEnum, VehicleData>(GarageDetailViewEnum.MapDetail, data)
            };

            this.CarouselDataView.ItemsSource = newItems;
        }

        private void CarouselView_PositionSelected(object sender, SelectedPositionChangedEventArgs e)
		{
			// The carousel position indexes GarageCarDetailViews directly, so that list needs at
			// least two entries; position 1 picks its second entry.
			this.CurrentView = ViewModel.GarageCarDetailViews[(int)e.SelectedPosition];
        }

        private ImageSource ImageFromUrlConverter(string url)
        {
            // A non-empty URL must be absolute: new Uri with UriKind.Absolute throws
            // UriFormatException for a relative or malformed string.
            if (string.IsNullOrEmpty(url))
                return ImageSource.FromFile("defaultVehicle.jpg");
            else
                return ImageSource.FromUri(new Uri(url, UriKind.Absolute));
        }
    }
}
