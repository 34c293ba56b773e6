/*
 * Sets up the login screen, choosing the logo per platform and wiring its controls to the login
 * view model through ReactiveUI. CreateBindings extends the container it gets from the base class
 * with the command, the text bindings and two state subscriptions, then hands it back to the
 * caller, which owns their disposal. Changes to the view model's loading and validation flags
 * arrive on the main thread and drive the animations, button state and input locking.
 */
using ReactiveUI;
using System.Reactive.Disposables;
using Tracker.Common.ViewModels.Login;
using System;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tracker.Common.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView
    {
        public LoginView()
        {
            InitializeComponent();
            Style = (Style)Application.Current.Resources["LoginViewStyle"];

            // The logo path is the environment folder plus the icon file; only the case of the
            // file name differs between Android and other platforms.
            if (Device.RuntimePlatform == Device.Android)
            {
                ImgLogo.Source = ImageSource.FromFile(AppInfo.EnvironmentName + "/icon.png");
            }
            else
            {
                ImgLogo.Source = ImageSource.FromFile(AppInfo.EnvironmentName + "/Icon.png");
            }


        }

        public override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // The base bindings come first, so every disposable added below joins the same
            // container and is disposed together with them.
            registerDisposable = base.CreateBindings(registerDisposable);

            // Tapping the "touch here" label runs the same login command as the button; the
            // recognizer of an earlier activation is replaced.
            var tapGestureRecognizer = new TapGestureRecognizer()
            {
                Command = ViewModel.DoLoginAsyncCommand,
            };
            LblPasswordTouchHere.GestureRecognizers.Clear();
            LblPasswordTouchHere.GestureRecognizers.Add(tapGestureRecognizer);

            // The command only flows from view model to button, while the Bind calls below are
            // two-way, so typing in the user and password entries writes back into the view model.
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.DoLoginAsyncCommand, v => v.BtnDoLoginWithText.Command));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.AppName, v => v.LblNameOfApp.Text));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.CustomLoginTextTitle, v => v.LblCustomTextTitle.Text));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.CustomLoginTextDesc, v => v.LblCustomTextDesc.Text));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.User, v => v.EntryUser.Text));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.Password, v => v.EntryPassword.Text));

            // Both handlers touch controls, so values are moved to the main thread; WhenAnyValue
            // also emits the current value on subscribe, so the first state is applied at once.
            registerDisposable.Add(this.WhenAnyValue(v => v.ViewModel.IsLoading).ObserveOn(RxApp.MainThreadScheduler).Subscribe(IsLoadingSubscription));
            registerDisposable.Add(this.WhenAnyValue(v => v.ViewModel.IsValidated).ObserveOn(RxApp.MainThreadScheduler).Subscribe(IsValidatedSubscription));

            return registerDisposable;
        }

        /// <summary>
        /// True fades the check icons in and the warning icons out over 500 ms; false reverses this
        /// over 1000 ms, and the button's success flag follows the value.
        /// </summary>
        void IsValidatedSubscription(bool value)
        {
            if (value)
            {
                // Each fade is followed by setting the target opacity on the main thread, so the
                // icon ends at the right value even if the animation is cancelled.
                ImageUserValidated.FadeTo(1, 500, Easing.CubicIn).ContinueWith(t => ImageUserValidated.Opacity = 1, TaskScheduler.FromCurrentSynchronizationContext());
                ImagePassValidated.FadeTo(1, 500, Easing.CubicIn).ContinueWith(t => ImagePassValidated.Opacity = 1, TaskScheduler.FromCurrentSynchronizationContext());
                ImageUserNotValidated.FadeTo(0, 500, Easing.Linear).ContinueWith(t => ImageUserNotValidated.Opacity = 0, TaskScheduler.FromCurrentSynchronizationContext());
                ImagePassNotValidated.FadeTo(0, 500, Easing.Linear).ContinueWith(t => ImagePassNotValidated.Opacity = 0, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                ImageUserValidated.FadeTo(0, 1000, Easing.CubicIn).ContinueWith(t => ImageUserValidated.Opacity = 0, TaskScheduler.FromCurrentSynchronizationContext());
                ImagePassValidated.FadeTo(0, 1000, Easing.CubicIn).ContinueWith(t => ImagePassValidated.Opacity = 0, TaskScheduler.FromCurrentSynchronizationContext());
                ImageUserNotValidated.FadeTo(1, 1000, Easing.CubicIn).ContinueWith(t => ImageUserNotValidated.Opacity = 1, TaskScheduler.FromCurrentSynchronizationContext());
                ImagePassNotValidated.FadeTo(1, 1000, Easing.CubicIn).ContinueWith(t => ImagePassNotValidated.Opacity = 1, TaskScheduler.FromCurrentSynchronizationContext());
            }
            BtnDoLoginWithText.IsExecutingSucceed = value;
        }

        /// <summary>
        /// Loading locks both entries and the forgot-password label and shows the overlay; false
        /// undoes each step.
        /// </summary>
        void IsLoadingSubscription(bool isLoading)
        {
            BtnDoLoginWithText.IsExecuting = isLoading;
            EntryUser.IsEnabled = !isLoading;
            EntryPassword.IsEnabled = !isLoading;
            LblPasswordForgot.IsEnabled = !isLoading;
            IsLoadingBackground.IsVisible = isLoading;
        }

    }
}
