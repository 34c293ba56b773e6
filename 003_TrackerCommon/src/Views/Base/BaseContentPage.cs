/*
 * Generic base for ReactiveUI content pages bound to a BaseViewModel. Its constructor resolves
 * logging and localization, turns on the iOS safe area, clears the back-button title and applies
 * the shared "BaseViewStyle" resource. On each activation it calls CreateBindings, which by
 * default activates the view model with the page's disposable. Appearing and disappearing are
 * forwarded to the view model, and every appearance refreshes the global iPhone X flag.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Tracker.Common.Common;
using Tracker.Common.Services;
using Tracker.Common.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Tracker.Common.Views.Base
{
    public class BaseContentPage<T> : ReactiveContentPage<T> where T : BaseViewModel
    {
        protected readonly IDependencyService dependencyService;
        protected readonly ILogService logService;
        protected readonly ILocalizationService localizationService;
        public BaseContentPage()
        {
            dependencyService = CustomDependencyService.Instance;
            On<iOS>().SetUseSafeArea(true);
            logService = dependencyService.Get<ILogService>();
            localizationService = dependencyService.Get<ILocalizationService>();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            // The style is looked up by key from the application resources, so that entry must
            // exist before any page is built.
            Style = (Style)Xamarin.Forms.Application.Current.Resources["BaseViewStyle"];

            this.WhenActivated((registerDisposable) =>
            {
                CreateBindings(registerDisposable);
            });
        }

        /// <summary>
        /// Subclasses that override this to add bindings must still call the base, or the view
        /// model's own activation, such as creating its commands, never runs.
        /// </summary>
        public virtual CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            return ViewModel.WhenActivated(registerDisposable);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CheckIfIsIPhoneX();
            ViewModel?.Appearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel?.Dissapearing();
        }

        private void CheckIfIsIPhoneX()
        {
            // Any non-zero bottom safe-area inset sets the flag, for example a home-indicator
            // inset; zero clears it.
            Common.Settings.IS_IPHONEX = !(On<iOS>().SafeAreaInsets().Bottom == 0);
        }
    }
}
