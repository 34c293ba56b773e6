/*
 * Hosts the settings detail screens. The page binds its title, send button and notification area
 * to the view model, then on each appearance picks a sub-view by the view model's TypeDetail and
 * fades it in. Every sub-view receives the page's own view model, so the send command works on
 * whatever they edited. Bindings are collected in the CompositeDisposable handed back to the base
 * class.
 */
using Tracker.Common.Enums.Settings;
using ReactiveUI;
using SmartTracker.Extensions;
using SmartTracker.ViewModels.Settings;
using SmartTracker.Views.Base;
using SmartTracker.Views.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Keyboard = Xamarin.Forms.Keyboard;

namespace SmartTracker.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsDetailView : BaseReactiveContentPage<SettingsDetailViewModel>
    {
        public SettingsDetailView()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to the page builds a fresh sub-view and
            // replays the fade.
            SetTypeDesign();
        }
        protected override System.Reactive.Disposables.CompositeDisposable CreateBindings(System.Reactive.Disposables.CompositeDisposable registerDisposable)
        {
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Title, v => v.Title));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.SendCommand, v => v.BtnSend.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.Notification, v => v.NotificationControl.Text));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.ErrorResult, v => v.NotificationControl.NotificationError));
            return base.CreateBindings(registerDisposable);
        }
        private void SetTypeDesign()
        {
            // Navigation types not listed here leave MainContent.Content unchanged.
            switch (ViewModel.TypeDetail)
            {
                case SettingsNavigationType.ChangePassword:
                case SettingsNavigationType.Password:
                    MainContent.Content = new SettingsDetailPasswordView(ViewModel);
                    break;
                case SettingsNavigationType.ChangeName:
                case SettingsNavigationType.ChangeNickName:
                case SettingsNavigationType.Input:
                case SettingsNavigationType.InputGpsConfiguration:
                    MainContent.Content = new SettingsDetailInputTextView(ViewModel);
                    break;
                case SettingsNavigationType.ChangeGender:
                case SettingsNavigationType.ChangeCountry:
                case SettingsNavigationType.PopUp:
                case SettingsNavigationType.InputLocationProvider:
                    MainContent.Content = new SettingsDetailEnumView(ViewModel);
                    break;
                case SettingsNavigationType.ChangeImage:
                case SettingsNavigationType.ChangeImageUser:
                    MainContent.Content = new SettingsDetailChangeImageView(ViewModel);
                    break;
            }

            // Fades MainContent from opacity 0 to 1 under the name TypeDetail, ticking every 16 ms
            // over 150 ms; committing again with that name replaces a fade still running.
            Animation animation = new Animation(
            x => MainContent.Opacity = x, 0, 1);
            animation.Commit(this, "TypeDetail", 16, 150);
        }
    }
}
