/*
 * A picker-based detail view bound to the shared settings view model: options flow one way into
 * the picker, and the selection binds both ways.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using ReactiveUI;

using Tracker.Common.ViewModels.Settings;
namespace Tracker.Common.Views.Settings
{
    public partial class SettingsDetailEnumView : SettingsDetailBaseView
    {
        public SettingsDetailEnumView(SettingsDetailViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }

        protected override void CreateBindings()
        {
            // Calling base first sets the init flag, so these bindings are created once.
            base.CreateBindings();
            // ToList gives the picker a materialized list instead of a lazy sequence.
            this.OneWayBind(this.ViewModel, vm => vm.Options, v => v.PickerOptions.ItemsSource, arg => arg.ToList());
            this.Bind(this.ViewModel, vm => vm.OptionSelected, v => v.PickerOptions.SelectedItem);
        }
    }
}
