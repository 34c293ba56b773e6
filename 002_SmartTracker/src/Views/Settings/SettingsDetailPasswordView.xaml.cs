/*
 * Collects the current password, the new password and its repetition in three entries. Each entry
 * is bound two-way to its own view model property, so the values typed here are held on the same
 * view model whose send command the hosting page binds to its button.
 */
using Tracker.Common.Enums.Settings;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.ViewModels.Navigation;
using Xamarin.Forms.Xaml;
using SmartTracker.Models;
using SmartTracker.ViewModels.Settings;
using Keyboard = Xamarin.Forms.Keyboard;

namespace SmartTracker.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsDetailPasswordView : SettingsDetailBaseView
    {
        public SettingsDetailPasswordView(SettingsDetailViewModel viewmodel) : base(viewmodel)
        {
            InitializeComponent();
        }

        protected override void CreateBindings()
        {
            base.CreateBindings();
            this.Bind(ViewModel, vm => vm.CurrentPassword, v => v.TxtCurrentPassword.Text);
            this.Bind(ViewModel, vm => vm.NewPassword, v => v.TxtNewPassword.Text);
            this.Bind(ViewModel, vm => vm.RepeatPassword, v => v.TxtConfirmNewPassword.Text);
        }
    }
}
