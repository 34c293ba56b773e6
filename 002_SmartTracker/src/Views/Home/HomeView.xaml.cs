/*
 * Binds the view model's HomePages to both a carousel and its indicators, so the two show the same
 * list. While the page is visible, each position the carousel reports picks the matching page into
 * CurrentView, which raises a property change for bindings on this page. On iOS, the indicators
 * are also laid out again on every appearance.
 */
using ReactiveUI;
using SmartTracker.Enums;
using SmartTracker.ViewModels.Base;
using SmartTracker.ViewModels.Home;
using SmartTracker.Views.Base;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : BaseReactiveContentPage<HomeViewModel>
    {
		/// <summary>
		/// Page currently shown by the carousel; set when the carousel shows its items or the user selects a position.
		/// </summary>
		private BaseReactiveViewModel currentView;

		public HomeView()
        {
            InitializeComponent();
        }

		/// <summary>
		/// The setter always raises PropertyChanged, even when the same page is set again.
		/// </summary>
		public BaseReactiveViewModel CurrentView
		{
			get => currentView;
			set
			{
				currentView = value;
				OnPropertyChanged();
			}
		}

		protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.HomePages, v => v.CarouselView.ItemsSource));
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.HomePages, v=>v.CarouselIndicators.ItemsSource));

            return base.CreateBindings(registerDisposable);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.CarouselView.PositionSelected += CarouselView_PositionSelected;
            if (Device.RuntimePlatform == Device.iOS)
                CarouselIndicators.ForceLayout();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The handler is removed here, so position changes while the page is hidden leave
            // CurrentView untouched.
            this.CarouselView.PositionSelected -= CarouselView_PositionSelected;
        }

		private void CarouselView_PositionSelected(object sender, SelectedPositionChangedEventArgs e)
		{
			// The position indexes HomePages directly; for example, position 2 selects the third
			// page.
			CurrentView = ViewModel.HomePages[(int)e.SelectedPosition];
		}
	}
}
