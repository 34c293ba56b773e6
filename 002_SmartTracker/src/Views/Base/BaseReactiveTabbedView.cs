/*
 * Tabbed-page base that pairs the page with a new T as its binding context and exposes it as a
 * typed ViewModel. Subclasses set up bindings in CreateBindings, which runs once on the first
 * appearance. Each appearance and disappearance is then forwarded to the view model's
 * AppearingAsync and DissapearingAsync.
 */
using System;

using ReactiveUI;
using Xamarin.Forms;

using SmartTracker.ViewModels.Base;

namespace SmartTracker.Views.Base
{
    public class BaseReactiveTabbedView<T> : BaseTabbedView, IViewFor<T> where T : BaseReactiveViewModel
    {
        bool bindingInitialized;

        public BaseReactiveTabbedView()
        {
            Style = (Style)Xamarin.Forms.Application.Current.Resources["BaseViewStyle"];

            this.BindingContext = Activator.CreateInstance(typeof(T));
        }

        public T ViewModel
        {
            get { return (T)GetValue(BindingContextProperty); }
            set { SetValue(BindingContextProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { this.ViewModel = (T)value; }
        }

        protected virtual void CreateBindings()
        {
            // override and setup bindings in child views
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The flag limits CreateBindings to the first appearance, so later appearances only
            // notify the view model.
            if (!bindingInitialized)
            {
                bindingInitialized = true;
                CreateBindings();
            }

            if (ViewModel != null)
            {
                await ViewModel.AppearingAsync();
            }
        }

        protected override async void OnDisappearing()
        {
            if (ViewModel != null)
            {
                await ViewModel.DissapearingAsync();
            }
        }
    }
}
