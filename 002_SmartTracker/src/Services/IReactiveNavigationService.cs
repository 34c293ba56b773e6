using System.Threading.Tasks;
using ReactiveUI;
using SmartTracker.ViewModels.Base;
using Xamarin.Forms;

namespace SmartTracker.Services
{
    /// <summary>
    /// Our own Navigation service with simplified APIs.
    /// </summary>
    public interface IReactiveNavigationService
    {
        /// <summary>
        /// Gets the navigation.
        /// </summary>
        INavigation FormsNavigation { get; }

        /// <summary>
        /// Pushes asynchronous.
        /// </summary>
        /// <typeparam name="TView">The type of the view.</typeparam>
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>
        /// <returns>Task.</returns>
        Task PushAsync<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseReactiveViewModel;

        /// <summary>
        /// Pushes asynchronous.
        /// </summary>
        /// <typeparam name="TView">The type of the view.</typeparam>
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>
        /// <param name="initialize">The initialize.</param>
        /// <returns>Task.</returns>
        Task PushAsync<TView, TViewModel>(System.Action<TViewModel> initialize = null)
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseReactiveViewModel;
        
        /// <summary>
        /// Pops asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        Task PopAsync();

        /// <summary>
        /// Pops to root level asynchronous.
        /// </summary>
        /// <param name="animate">if set to <c>true</c> [animate].</param>
        /// <returns>Task.</returns>
        Task PopToRootAsync(bool animate);

        /// <summary>
        /// Pops up modal asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        Task PopModalAsync();

        /// <summary>
        /// Pushes as root view.
        /// </summary>
        /// <typeparam name="TView">The type of the view.</typeparam>
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>
        void PushAsRoot<TView, TViewModel>()
            where TView : IViewFor<TViewModel>
            where TViewModel : BaseReactiveViewModel;

        /// <summary>
        /// Pushes to tracker as new application.
        /// </summary>
        void PushToTrackerAsNewApp();
    }
}
