/*
 * Base for the settings detail sub-views: it keeps the view model in BindingContext and, the first
 * time the view is given a parent, calls CreateBindings, which subclasses override to wire their
 * controls to that shared view model.
 */
using Tracker.Common.Enums.Settings;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Extensions;
using SmartTracker.Models;
using SmartTracker.ViewModels.Base;
using SmartTracker.ViewModels.Settings;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Keyboard = Xamarin.Forms.Keyboard;

namespace SmartTracker.Views.Settings
{
    public class SettingsDetailBaseView : ContentView, IViewFor<BaseReactiveViewModel>
    {
        /// <summary>
        /// Set by the base CreateBindings so that later parent changes do not create the bindings a
        /// second time.
        /// </summary>
        private bool init;

        public SettingsDetailBaseView(SettingsDetailViewModel viewmodel)
        {
            ViewModel = viewmodel;
        }

        public SettingsDetailViewModel ViewModel
        {
            get => (SettingsDetailViewModel)BindingContext;
            set => BindingContext = value;
        }

        BaseReactiveViewModel IViewFor<BaseReactiveViewModel>.ViewModel
        {
            get => (SettingsDetailViewModel)BindingContext;
            set => BindingContext = value;
        }

        object IViewFor.ViewModel
        {
            get => (SettingsDetailViewModel)BindingContext;
            set => BindingContext = value;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Only attaching counts: removal from a parent sets Parent to null and is skipped.
            if (Parent != null) OnAppearing();
        }

        protected virtual void OnAppearing()
        {
            if (!init) CreateBindings();
        }

        protected virtual void CreateBindings()
        {
            init = true;
        }
    }
}
