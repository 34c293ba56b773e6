/*
 * The page binds the view model's title and send command. On each appearance it chooses a content
 * view by the view model's TypeDetail, then fades that content area in. Every listed setting type
 * gets the picker view, and other types leave MainContent as it was.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ReactiveUI;

using Tracker.Common.Views.Base;
using Tracker.Common.ViewModels.Settings;
using Tracker.Common.Enums.Settings;
using System.Reactive.Disposables;

namespace Tracker.Common.Views.Settings
{
    public partial class SettingsDetailView : BaseContentPage<SettingsDetailViewModel>
    {
        public SettingsDetailView()
        {
            InitializeComponent();
        }

        public override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // Base bindings are added first, and this same collection holds all of them for later
            // disposal.
            registerDisposable = base.CreateBindings(registerDisposable);

            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.Title, v => v.Title));
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.SendCommand, v => v.BtnSend.Command));
            return registerDisposable;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.SetTypeDesign();
        }

        private void SetTypeDesign()
        {
            switch (this.ViewModel.TypeDetail)
            {
                case SettingsNavigationType.Enum:
                case SettingsNavigationType.String:
                case SettingsNavigationType.Integer:
                case SettingsNavigationType.Decimal:
                case SettingsNavigationType.Boolean:
                case SettingsNavigationType.DateTime:
                    {
                        // A new view replaces the content on each appearance and shares this
                        // page's view model.
                        MainContent.Content = new SettingsDetailEnumView(this.ViewModel);
                        break;
                    }
                default:
                    break;
            }

            // Animation runs from 0 to 1 by default, so opacity rises over 150 ms in steps of
            // about 16 ms.
            new Animation((x) => this.MainContent.Opacity = x)
            .Commit(this, "TypeDetail", 16, 150);
        }
    }
}
