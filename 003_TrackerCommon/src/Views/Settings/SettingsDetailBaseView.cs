/*
 * Settings detail pieces create their bindings when first attached to a parent. Because the base
 * CreateBindings sets the init flag, bindings are made only once even if the view is re-parented.
 */
using Tracker.Common.ViewModels.Settings;
using ReactiveUI;

namespace Tracker.Common.Views.Settings
{
    public class SettingsDetailBaseView : ReactiveUI.XamForms.ReactiveContentView<SettingsDetailViewModel>
    {
        bool init = false;

        public SettingsDetailBaseView(SettingsDetailViewModel viewmodel)
        {
            this.ViewModel = viewmodel;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Parent is null when the view is detached, so no binding happens then.
            if (this.Parent != null)
            {
                OnAppearing();
            }
        }

        protected virtual void OnAppearing()
        {
            if (init == false)
            {
                CreateBindings();
            }
        }

        protected virtual void CreateBindings()
        {
            // Overrides must call this, or init stays false and bindings repeat.
            this.init = true;
        }
    }
}
