/*
 * Declares Xamarin.Forms navigation in which each page is named by a view type paired with a view
 * model type. The view must implement IViewFor of that view model, and the view model must derive
 * from BaseViewModel. The interface exposes the underlying INavigation and the current Page. Its
 * calls pop back, push onto the stack or modally, replace the root, or open a map at a Position.
 */
using ReactiveUI;
using System;
using System.Threading.Tasks;
using Tracker.Common.ViewModels;
using Tracker.Common.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Tracker.Common.Services
{
    public interface INavigationService
    {
        INavigation FormsNavigation { get; }

        Page CurrentPage { get; }

        Task PopAsync();
        Task PopModalAsync();

        Task PopToRootAsync(bool animate);

        Task PushAsync<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel;

        /// <summary>
        /// The callback receives the TViewModel instance, so a caller can set it up during the
        /// push.
        /// </summary>
        Task PushAsync<TView, TViewModel>(Action<TViewModel> initialize)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel;

        void PushAsRoot<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel;


        void PushViewAsRoot<TView, TViewModel>()
           where TView : IViewFor<TViewModel>
           where TViewModel : BaseViewModel;

        void PushViewAsRoot<TView, TViewModel>(Action<TViewModel> initViewModel)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel;

        Task PushModalAsync<TView, TViewModel>(Action<TViewModel> action = null)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel;

        Task PushDeviceMapViewFromDeviceListView(Position position);

        /// <summary>
        /// This overload takes no view or view model type.
        /// </summary>
        void PushMasterDetailAsRoot();

        void PushMasterDetailAsRoot<TView, TViewModel>(Action<TViewModel> action = null)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseViewModel;
    }
}
