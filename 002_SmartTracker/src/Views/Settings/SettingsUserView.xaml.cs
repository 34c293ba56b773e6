/*
 * Shows the user's profile fields and unit preferences on a settings page and makes each row open
 * its own editor through a view model command. CreateBindings connects values from the view
 * model's Settings object to the text of the matching cells, and connects navigation commands to
 * the cells' Command properties. Each binding goes into the CompositeDisposable passed in, so all
 * of them are released together. The base class then adds its own bindings to the same container.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Resources.Strings;
using SmartTracker.Views.Base;
using SmartTracker.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Tracker.Common.Models.Configurations;

namespace SmartTracker.Views.Settings
{
    public partial class SettingsUserView : BaseReactiveContentPage<SettingsViewModel>
    {
        public SettingsUserView()
        {
            // Builds the cells from the XAML, so fields such as CellEmail exist before any binding
            // reads them.
            InitializeComponent();
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
           
            // These bindings are one-way: a cell never writes back into Settings, and values
            // change only through the option pages the commands open.
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.UserImageUrl, v => v.CellChangePhoto.ImageUrl));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Username, v => v.CellUsername.OptionText));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Name, v => v.CellFullName.OptionText));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Email, v => v.CellEmail.OptionText));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Mobile, v => v.CellMobile.OptionText));

            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Distance, v => v.CellDistanceUnits.OptionText));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Temperature, v => v.CellTemperatureUnits.OptionText));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Consumption, v => v.CellFuelUnits.OptionText));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Weight, v => v.CellWeightUnits.OptionText));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Area, v => v.CellAreaUnits.OptionText));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings.Coordinate, v => v.CellCoordinates.OptionText));

            // Binds the whole Settings object rather than one property, so the converter runs
            // again whenever the Settings reference is replaced.
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Settings, v => v.CellTimeZone.OptionText, ConverterTimeZoneOffsetToString));

            // Each command binding lets a tap on that cell run the matching navigation command on
            // the view model.
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToEmailOptionCommand, v => v.CellEmail.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToFuelOptionCommand, v => v.CellFuelUnits.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToAreaOptionCommand, v => v.CellAreaUnits.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToMobileOptionCommand, v => v.CellMobile.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToFullnameOptionCommand, v => v.CellFullName.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToAreaOptionCommand, v => v.CellAreaUnits.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToWeightOptionCommand, v => v.CellWeightUnits.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToCoordinatesOptionCommand, v => v.CellCoordinates.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToPhotoOptionCommand, v => v.CellChangePhoto.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToDistanceOptionCommand, v => v.CellDistanceUnits.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToPasswordOptionCommand, v => v.CellChangePassword.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToTemperatureOptionCommand, v => v.CellTemperatureUnits.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.NavigateToTimeZoneOptionCommand, v => v.CellTimeZone.Command));
            // The base returns the container after adding its own bindings, so this page's
            // bindings are disposed along with them.
            return base.CreateBindings(registerDisposable);
        }

        /// <summary>
        /// The empty body means this page adds nothing to the toolbar at this step.
        /// </summary>
        protected override void AddIconToToolbar()
        {
        }

        /// <summary>
        /// Returns the UTCZone value's ToString() result, or an empty string if either settings or
        /// UTCZone is null, so the time zone cell is simply blank while Settings is not loaded.
        /// </summary>
        private string ConverterTimeZoneOffsetToString(UserConfigurationParams settings)
        {
            return settings?.UTCZone?.ToString() ?? string.Empty;
        }

    }
}
