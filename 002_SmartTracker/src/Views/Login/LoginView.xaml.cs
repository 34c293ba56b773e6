/*
 * Builds the login page: it applies the login style, then wires the login command, credential
 * entries and text labels to the view model. It also reacts to busy and validation state by
 * locking inputs and cross-fading the validation icons. Every binding and subscription is added to
 * the CompositeDisposable passed into CreateBindings, so they can be disposed together when that
 * collection is.
 */
using ReactiveUI;
using Xamarin.Forms;
using System.Reactive.Linq;
using SmartTracker.ViewModels.Login;
using System.Reactive.Disposables;
using Xamarin.Forms.Xaml;
using SmartTracker.Views.Base;
using System;
using System.Threading.Tasks;

namespace SmartTracker.Views.Login
{
    public partial class LoginView : BaseReactiveContentPage<LoginViewModel>
    {
        public LoginView()
        {
            InitializeComponent();
            // The page style is looked up from application resources, so the key must exist there.
            this.Style = (Style)Application.Current.Resources["LoginViewStyle"];
        }

        /// <summary>
        /// Createse the ViewModel bindings.
        /// </summary>
        /// <param name="registerDisposable">Register disposable.</param>
        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // Tapping the password hint label runs the same login command as the button, so both
            // entry points share its can-execute state. The recognizer of an earlier activation is
            // replaced, so one tap runs the command once.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Command = this.ViewModel.DoLoginAsyncCommand;
            this.LblPasswordTouchHere.GestureRecognizers.Clear();
            this.LblPasswordTouchHere.GestureRecognizers.Add(tapGestureRecognizer);

            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.DoLoginAsyncCommand, v => v.BtnDoLoginWithText.Command));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.AppName, v => v.LblNameOfApp.Text));
            // User and Password are two-way bindings: typing updates the view model, and
            // view-model changes refill the entries.
            registerDisposable.Add(this.Bind(this.ViewModel, vm => vm.User, v => v.EntryUser.Text));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.CustomLoginTextTitle, v => v.LblCustomTextTitle.Text));
            registerDisposable.Add(this.OneWayBind(this.ViewModel, vm => vm.CustomLoginTextDesc, v => v.LblCustomTextDesc.Text));
            registerDisposable.Add(this.Bind(this.ViewModel, vm => vm.User, v => v.EntryUser.Text));
            registerDisposable.Add(this.Bind(this.ViewModel, vm => vm.Password, v => v.EntryPassword.Text));

            // While IsBusy is true, the button shows its executing state and the user, password
            // and forgot-password controls are disabled. ObserveOn keeps these UI changes on the
            // main thread whichever thread sets IsBusy.
            registerDisposable.Add(
                this.WhenAnyValue(v => v.ViewModel.IsBusy)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(value =>
                {
                    this.BtnDoLoginWithText.IsExecuting = value;
                    this.EntryUser.IsEnabled = !value;
                    this.EntryPassword.IsEnabled = !value;
                    this.LblPasswordForgot.IsEnabled = !value;
                }));

            // Form Validation
            registerDisposable.Add(this.WhenAnyValue(v => v.ViewModel.IsValidated)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(value =>
                {
                    // On true, the validated icons fade in and the not-validated ones fade out
                    // over 500 ms; on false, the reverse runs over 1000 ms, so each field's two
                    // icons cross-fade.
                    if (value)
                    {
                        // After each fade finishes, opacity is set again to the target value, on
                        // the main thread, so the icon ends fully shown or hidden.
                        this.ImageUserValidated.FadeTo(1, 500, Easing.CubicIn).ContinueWith(t => this.ImageUserValidated.Opacity = 1, TaskScheduler.FromCurrentSynchronizationContext());
                        this.ImagePassValidated.FadeTo(1, 500, Easing.CubicIn).ContinueWith(t => this.ImagePassValidated.Opacity = 1, TaskScheduler.FromCurrentSynchronizationContext());
                        this.ImageUserNotValidated.FadeTo(0, 500, Easing.Linear).ContinueWith(t => this.ImageUserNotValidated.Opacity = 0, TaskScheduler.FromCurrentSynchronizationContext());
                        this.ImagePassNotValidated.FadeTo(0, 500, Easing.Linear).ContinueWith(t => this.ImagePassNotValidated.Opacity = 0, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                    else
                    {
                        this.ImageUserValidated.FadeTo(0, 1000, Easing.CubicIn).ContinueWith(t => this.ImageUserValidated.Opacity = 0, TaskScheduler.FromCurrentSynchronizationContext());
                        this.ImagePassValidated.FadeTo(0, 1000, Easing.CubicIn).ContinueWith(t => this.ImagePassValidated.Opacity = 0, TaskScheduler.FromCurrentSynchronizationContext());
                        this.ImageUserNotValidated.FadeTo(1, 1000, Easing.CubicIn).ContinueWith(t => this.ImageUserNotValidated.Opacity = 1, TaskScheduler.FromCurrentSynchronizationContext());
                        this.ImagePassNotValidated.FadeTo(1, 1000, Easing.CubicIn).ContinueWith(t => this.ImagePassNotValidated.Opacity = 1, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                    // The button's success state follows IsValidated directly, with no animation.
                    this.BtnDoLoginWithText.IsExecutingSucceed = value;
                }));



            // The same collection, now holding every binding above, is passed on to the base
            // implementation, and its result is returned.
            return base.CreateBindings(registerDisposable);
        }
    }
}
