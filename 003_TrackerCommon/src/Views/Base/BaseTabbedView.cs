/*
 * Generic base for ReactiveUI tabbed pages. It applies the shared style, calls CreateBindings on
 * each activation to activate the view model, and forwards appearing and disappearing to it.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Tracker.Common.ViewModels.Base;
using Xamarin.Forms;

namespace Tracker.Common.Views.Base
{
    public class BaseTabbedView<TViewModel> : ReactiveTabbedPage<TViewModel> where TViewModel : BaseViewModel
    {
        public BaseTabbedView()
        {
            Style = (Style)Application.Current.Resources["BaseViewStyle"];
            this.WhenActivated((registerDisposable) =>
            {
                CreateBindings(registerDisposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel?.Appearing();
        }

        protected override void OnDisappearing()
        {
            // The view model is told it is disappearing before the base handler runs, the reverse
            // of the order used on appearing.
            ViewModel?.Dissapearing();
            base.OnDisappearing();
        }

        protected virtual CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            return ViewModel.WhenActivated(registerDisposable);
        }
    }
}
