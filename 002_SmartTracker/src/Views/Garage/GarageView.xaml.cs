/*
 * Lists the view model's vehicles and turns a tap on one into the view model's
 * NavigateToDetailCommand, passing the tapped item. The ItemSelected handler is attached only
 * while the page is visible, so taps cannot navigate from a hidden page.
 */
using ReactiveUI;
using SmartTracker.ViewModels.Garage;
using SmartTracker.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Disposables;
using System.Windows.Input;

namespace SmartTracker.Views.Garage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GarageView : BaseReactiveContentPage<GarageViewModel>
    {

		public GarageView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LstVehicle.ItemSelected += LstVehicle_ItemSelected;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.VehicleList, v => v.LstVehicle.ItemsSource));

			return base.CreateBindings(registerDisposable);
        }

        protected override void OnDisappearing()
        {
			LstVehicle.ItemSelected -= LstVehicle_ItemSelected;
			base.OnDisappearing();
        }

		private void LstVehicle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem below raises ItemSelected again with null; this return ignores
			// that second event.
			if (e.SelectedItem == null) return;
			((ICommand)ViewModel.NavigateToDetailCommand).Execute(e.SelectedItem);
            // Deselecting lets the same vehicle be tapped again to navigate a second time.
            LstVehicle.SelectedItem = null;
        }
    }
}
