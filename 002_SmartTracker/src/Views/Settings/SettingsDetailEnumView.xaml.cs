/*
 * Lets the user choose one value from the view model's Options in a picker, with the choice bound
 * two-way to OptionSelected.
 */
using System.Linq;
using Tracker.Common.Enums.Settings;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Models;
using SmartTracker.ViewModels.Navigation;
using SmartTracker.ViewModels.Settings;
using SmartTracker.Views.BaseContents;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace SmartTracker.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsDetailEnumView : SettingsDetailBaseView
    {
        public SettingsDetailEnumView(SettingsDetailViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }

        protected override void CreateBindings()
        {
            base.CreateBindings();
            // Options is copied into a list because the picker's ItemsSource takes an IList, and
            // each change to Options produces a new list.
            this.OneWayBind(ViewModel, vm => vm.Options, v => v.PickerOptions.ItemsSource, arg => arg.ToList());
            this.Bind(ViewModel, vm => vm.OptionSelected, v => v.PickerOptions.SelectedItem);
        }
    }
}
