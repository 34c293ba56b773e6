/*
 * Base content view that creates a fresh T as its binding context and exposes it to ReactiveUI as
 * a typed ViewModel. When the view first gets a parent it calls CreateBindings once, and each time
 * it is attached it awaits the view model's AppearingAsync.
 */
using System;
using ReactiveUI;
using SmartTracker.ViewModels.Base;
using Xamarin.Forms;

namespace SmartTracker.Views.Base
{
    public class BaseReactiveContentView<T> : BaseContentView, IViewFor<T> where T : BaseReactiveViewModel
    {
        private bool bindingInitialized;

        public BaseReactiveContentView()
        {
            Style = (Style)Xamarin.Forms.Application.Current.Resources["BaseViewStyle"];

            this.BindingContext = Activator.CreateInstance(typeof(T));
        }

        protected override async void OnParentSet()
        {
            base.OnParentSet();

            if (!bindingInitialized)
            {
                bindingInitialized = true;
                CreateBindings();
            }

            // AppearingAsync runs on every parent change that attaches the view, not on detach.
            if (ViewModel != null && Parent != null)
            {
                await ViewModel.AppearingAsync();
            }
        }

        public T ViewModel
        {
            // ViewModel is the BindingContext cast to T, so a binding context of any other type
            // throws InvalidCastException here.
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
    }
}
