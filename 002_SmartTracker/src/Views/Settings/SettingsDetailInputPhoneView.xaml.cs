/*
 * Phone input view whose content comes entirely from its XAML; it adds no bindings of its own.
 */
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsDetailInputPhoneView : SettingsDetailBaseView
    {
        public SettingsDetailInputPhoneView(ViewModels.Settings.SettingsDetailViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
