/*
 * Generic base for reusable ReactiveUI content views bound to a BaseViewModel. Unlike the page
 * bases, it registers activation in OnBindingContextChanged, because the view model usually
 * arrives through the binding context. Each registration calls CreateBindings, which by default
 * activates the view model. Errors raised while registering are logged instead of thrown.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Tracker.Common.Services;
using Tracker.Common.ViewModels.Base;
using Xamarin.Forms;

namespace Tracker.Common.Views.Base
{
    public class BaseContentView<TViewModel> : ReactiveContentView<TViewModel> where TViewModel : BaseViewModel
    {
        protected ILocalizationService localizationService;
        protected ILogService logService;
        /// <summary>
        /// Holds the current WhenActivated registration so it can be disposed when the binding
        /// context changes again.
        /// </summary>
        IDisposable activation;
        public BaseContentView()
        {
            Style = (Style)Application.Current.Resources["BaseViewStyle"];
            localizationService = CustomDependencyService.Instance.Get<ILocalizationService>();
            logService = CustomDependencyService.Instance.Get<ILogService>();
        }

        public virtual CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            return ViewModel.WhenActivated(registerDisposable);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A context change that leaves ViewModel null keeps the previous registration in
                // place.
                if (ViewModel != null)
                {
                    // Each binding-context change with a view-model replaces the activation handler
                    // of the one before, with its bindings.
                    activation?.Dispose();
                    activation = this.WhenActivated((registerDisposable) =>
                    {
                        CreateBindings(registerDisposable);
                    });
                }
            }
            catch (Exception ex)
            {
                // The null check covers failures where the log service was never resolved.
                logService?.Error(ex.Message, ex);
            }
        }
    }
}
