using System;
using System.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Tracker.Common.ViewModels.Base;
using Tracker.Common.Providers;

namespace Tracker.Common.Services
{
    public abstract partial class AbstractNavigationService : INavigationService
    {
        protected readonly IDependencyService dependencyService;
        protected readonly ILogService logService;
        protected readonly IPersistanceProvider persistanceProvider;

        protected AbstractNavigationService()
        {
            dependencyService = CustomDependencyService.Instance;
            logService = dependencyService.Get<ILogService>();
            persistanceProvider = dependencyService.Get<IPersistanceProvider>();
        }

        /* OVERRIDED METHODS */
        public Page CurrentPage => FormsNavigation?.NavigationStack?.Last();

        public async Task PopAsync()
        {
            await FormsNavigation.PopAsync();
        }

        public async Task PopModalAsync()
        {
            await FormsNavigation.PopModalAsync();
        }

        public async Task PopToRootAsync(bool animate)
        {
            await FormsNavigation.PopToRootAsync(animate);
        }

        public async Task PushAsync<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel
        {
            try
            {
                var view = CreateInstanceView<TView, TViewModel>();

                await FormsNavigation.PushAsync(view as Page);
            }
            catch (Exception e)
            {
                logService.Error(e);

                throw new InvalidOperationException(
                    $"Error in PushAsync<TView, TViewModel>(). App.MainPage is: {Application.Current.MainPage.GetType()}.", e);
            }
        }

        public async Task PushAsync<TView, TViewModel>(Action<TViewModel> initialize)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel
        {
            try
            {
                var view = CreateInstanceView<TView, TViewModel>(initialize);

                await FormsNavigation.PushAsync(view as Page);
            }
            catch (Exception e)
            {
                logService.Error(e);

                throw new Exception(
                    $"Error in PushAsync<TView, TViewModel>(Action<TViewModel> initialize). App.MainPage is: {Application.Current.MainPage.GetType()}.",
                    e);
            }
        }

        public abstract Task PushDeviceMapViewFromDeviceListView(Position position);

        public void PushAsRoot<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel
        {
            var view = CreateInstanceView<TView, TViewModel>();
            var root = Application.Current.MainPage as MasterDetailPage;
            root.Detail = new NavigationPage(view as Page)
            {
                BarBackgroundColor = (Color)Application.Current.Resources["NavigationBarColor"],
                BarTextColor       = Color.White
            };
        }

        public abstract void PushMasterDetailAsRoot();

        public abstract void PushMasterDetailAsRoot<TView, TViewModel>(Action<TViewModel> action = null)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel;

        public void PushViewAsRoot<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel
        {
            var view = CreateInstanceView<TView, TViewModel>();
            var nav = new NavigationPage(view as Page)
            {
                BarBackgroundColor = (Color)Application.Current.Resources["NavigationBarColor"],
                BarTextColor       = Color.White
            };

            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = nav);
        }

        public void PushViewAsRoot<TView, TViewModel>(Action<TViewModel> initViewModel)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel
        {
            var view = CreateInstanceView<TView, TViewModel>(initViewModel);
            var nav = new NavigationPage(view as Page)
            {
                BarBackgroundColor = (Color)Application.Current.Resources["NavigationBarColor"],
                BarTextColor       = Color.White
            };

            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = nav);
        }

        public async Task PushModalAsync<TView, TViewModel>(Action<TViewModel> action = null)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel
        {
            var view = CreateInstanceView<TView, TViewModel>(action);

            await FormsNavigation.PushModalAsync(view as Page, true);
        }

        /* PROTECTED METHODS */
        protected TView CreateInstanceView<TView, TViewModel>(Action<TViewModel> action = null)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel
        {
            var view = Activator.CreateInstance<TView>();
            var viewModel = view.ViewModel;

            if (viewModel == null)
            {
                viewModel = Activator.CreateInstance<TViewModel>();
            }

            view.ViewModel = viewModel;

            action?.Invoke(view.ViewModel);
            return view;
        }
    }
}
