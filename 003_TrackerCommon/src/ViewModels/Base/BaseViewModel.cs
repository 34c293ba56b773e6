using System.Reactive.Disposables;
using ReactiveUI;
using Tracker.Common.Services;

namespace Tracker.Common.ViewModels.Base
{
    /// <summary>
    /// Base for the view models: resolves the shared services and receives the view's
    /// activation, appearing and disappearing.
    /// </summary>
    public class BaseViewModel : ReactiveObject
    {
        protected readonly IDependencyService dependencyService;
        protected readonly ILogService logService;
        protected readonly ILocalizationService localizationService;

        public BaseViewModel(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;
            logService = this.dependencyService.Get<ILogService>();
            localizationService = this.dependencyService.Get<ILocalizationService>();
        }

        public virtual CompositeDisposable WhenActivated(CompositeDisposable registerDisposable)
        {
            return registerDisposable;
        }

        public virtual void Appearing()
        {
        }

        public virtual void Dissapearing()
        {
        }
    }
}
