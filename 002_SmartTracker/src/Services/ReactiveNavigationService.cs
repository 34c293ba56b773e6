using System;
using System.Threading.Tasks;
using ReactiveUI;
using SmartTracker.ViewModels.Base;
using Xamarin.Forms;

namespace SmartTracker.Services
{
    /// <summary>
    /// View-first navigation over the Forms pages, on the model of Tracker.Common's
    /// AbstractNavigationService: the view model is initialized before its page is pushed.
    /// </summary>
    public class ReactiveNavigationService : IReactiveNavigationService
    {
        /// <summary>
        /// The navigation of the detail page under the side menu, otherwise of the main page.
        /// </summary>
        public INavigation FormsNavigation
        {
            get
            {
                var mainPage = Application.Current.MainPage;
                return ((mainPage as MasterDetailPage)?.Detail ?? mainPage)?.Navigation;
            }
        }

        public Task PushAsync<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseReactiveViewModel
        {
            return PushAsync<TView, TViewModel>(null);
        }

        public async Task PushAsync<TView, TViewModel>(Action<TViewModel> initialize = null)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseReactiveViewModel
        {
            await FormsNavigation.PushAsync(CreateInstanceView<TView, TViewModel>(initialize) as Page);
        }

        public async Task PopAsync()
        {
            await FormsNavigation.PopAsync();
        }

        public async Task PopToRootAsync(bool animate)
        {
            await FormsNavigation.PopToRootAsync(animate);
        }

        public async Task PopModalAsync()
        {
            await FormsNavigation.PopModalAsync();
        }

        public void PushAsRoot<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseReactiveViewModel
        {
            var root = Application.Current.MainPage as MasterDetailPage;
            root.Detail = CreateNavigationPage(CreateInstanceView<TView, TViewModel>() as Page);
        }

        /// <summary>
        /// Replaces the main page with the tracker pages, chosen by tab as CustomAppStartService
        /// chooses them for personal mode.
        /// </summary>
        public void PushToTrackerAsNewApp()
        {
            Application.Current.MainPage = CreateNavigationPage(CustomAppStartService.TrackerFirstPage());
        }

        private static NavigationPage CreateNavigationPage(Page page)
        {
            return new NavigationPage(page)
            {
                BarBackgroundColor = (Color)Application.Current.Resources["NavigationBarColor"],
                BarTextColor = Color.White
            };
        }

        private static TView CreateInstanceView<TView, TViewModel>(Action<TViewModel> initialize = null)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseReactiveViewModel
        {
            var view = Activator.CreateInstance<TView>();
            var viewModel = view.ViewModel ?? Activator.CreateInstance<TViewModel>();
            view.ViewModel = viewModel;

            initialize?.Invoke(viewModel);
            return view;
        }
    }
}
