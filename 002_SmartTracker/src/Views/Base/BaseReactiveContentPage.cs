/*
 * Base page for reactive pages that pairs each page with a view model of type T. The constructor
 * applies the shared BaseViewStyle, sets a new T as the binding context when no view model is set,
 * and registers CreateBindings to run on each activation. Appearing and disappearing are forwarded
 * to the view model. In tracker driver mode an icon item is added to empty toolbars and bound to
 * the view model's NavigateToTracker command. SelectedIcon records each page type's icon in
 * IconViewModelHelper.Icons.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;

using ReactiveUI.XamForms;
using ReactiveUI;
using Xamarin.Forms;

using SmartTracker.Services;
using Tracker.Common.Services;
using SmartTracker.Common;
using SmartTracker.Helpers.FileHelpers;
using SmartTracker.ViewModels.Base;
using SmartTracker.Messages;

namespace SmartTracker.Views.Base
{
    public class BaseReactiveContentPage<T> : ReactiveContentPage<T> where T : BaseReactiveViewModel
    {
        protected ILocalizationService localizationService;

        private ToolbarItem toolbarItem;

        public static readonly BindableProperty SelectedIconProperty = BindableProperty.Create(
            propertyName: nameof(SelectedIcon),
            returnType: typeof(FileImageSource),
            declaringType: typeof(BaseReactiveContentPage<T>),
            defaultValue: default(FileImageSource),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: HandleBindingPropertyChangedDelegate
        );

        public BaseReactiveContentPage()
        {
            Style = (Style)Xamarin.Forms.Application.Current.Resources["BaseViewStyle"];
            localizationService = DependencyService.Get<ILocalizationService>();
            // Activator.CreateInstance needs T to have a public parameterless constructor.
            BindingContext = ViewModel ?? Activator.CreateInstance(typeof(T));

            this.WhenActivated((CompositeDisposable registerDisposable) =>
            {
                CreateBindings(registerDisposable);
            });
        }

        public FileImageSource SelectedIcon
        {
            get { return (FileImageSource)GetValue(SelectedIconProperty); }
            set { SetValue(SelectedIconProperty, value); }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The icon is added before the view model's AppearingAsync is awaited, and it carries
            // the AutomationId that CreateBindings looks for.
            AddIconToToolbar();

            if (ViewModel != null)
            {
                await ViewModel.AppearingAsync();
            }
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            if (ViewModel != null)
            {
                await ViewModel.DissapearingAsync();
            }
        }

        /// <summary>
        /// Bindings added to registerDisposable are disposed when the page deactivates. The same
        /// disposable is passed to the view model's WhenActivated, and its result is returned.
        /// </summary>
        protected virtual CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            if (CommonsSettings.TrackerDriverModeEnabled && ToolbarItems.Any())
            {
                // A page with its own toolbar items (Send) has no shortcut, so nothing is bound.
                toolbarItem = ToolbarItems.FirstOrDefault(x => x.AutomationId == "trackerItem");

                if (toolbarItem != null)
                    registerDisposable.Add(this.BindCommand(ViewModel, vm => vm.NavigateToTracker, v => v.toolbarItem));
            }

            return ViewModel.WhenActivated(registerDisposable);
        }

        protected virtual void AddIconToToolbar()
        {
            if (CommonsSettings.TrackerDriverModeEnabled && !ToolbarItems.Any())
            {
                // The item has empty text, a no-op action and priority 1, so tapping it does
                // nothing until CreateBindings binds the command to it.
                var trackerToolbarItem = new ToolbarItem("", "iconoTrackerApp.png", () => { }, ToolbarItemOrder.Primary, 1);
                trackerToolbarItem.AutomationId = "trackerItem";

                ToolbarItems.Add(trackerToolbarItem);
            }
        }

        /// <summary>
        /// Keyed by the page's runtime type, so all pages of one type share one entry. Removing
        /// before adding lets the latest value replace the old one instead of throwing on a
        /// duplicate key.
        /// </summary>
        static void HandleBindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            Type typeBindableObject = bindable.GetType();

            #region Saved Icons for ViewModels
            if (IconViewModelHelper.Icons.ContainsKey(typeBindableObject))
            {
                IconViewModelHelper.Icons.Remove(typeBindableObject);
            }

            IconViewModelHelper.Icons.Add(typeBindableObject, (FileImageSource)newValue);
            #endregion
        }
    }
}
