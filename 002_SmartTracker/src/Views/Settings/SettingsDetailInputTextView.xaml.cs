/*
 * Edits a single text value: the entry's text is bound two-way to TextForInput, while its
 * placeholder and keyboard follow the view model's Title and TypeKeyboard.
 */
using Tracker.Common.Enums.Settings;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Models;
using SmartTracker.ViewModels.Navigation;
using SmartTracker.ViewModels.Settings;
using SmartTracker.Views.BaseContents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Keyboard = Xamarin.Forms.Keyboard;

namespace SmartTracker.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsDetailInputTextView : SettingsDetailBaseView
    {
        public SettingsDetailInputTextView(SettingsDetailViewModel viewmodel) : base(viewmodel)
        {
            InitializeComponent();
        }

        protected override void CreateBindings()
        {
            base.CreateBindings();
            this.Bind(ViewModel, vm => vm.TextForInput, v => v.TxtInputText.Text);
            this.OneWayBind(ViewModel, vm => vm.Title, v => v.TxtInputText.Placeholder);
            // The page uses this view for several navigation types, so the keyboard comes from the
            // view model rather than being fixed in XAML.
            this.OneWayBind(ViewModel, vm => vm.TypeKeyboard, v => v.TxtInputText.Keyboard);
        }
    }
}
