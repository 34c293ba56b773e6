/*
 * Shows the log list, binds the send command and the notification text, and while the page is on
 * screen hooks two handlers: one clears the list selection and one briefly brings the notification
 * in front of the list. Handlers attached in OnAppearing are detached in OnDisappearing, so
 * showing the page again does not attach them twice.
 */
using System;
using Xamarin.Forms.Xaml;
using SmartTracker.ViewModels;
using SmartTracker.Views.Base;
using ReactiveUI;
using Xamarin.Forms;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using SmartTracker.Common;
using SmartTracker.Resources.Strings;

namespace SmartTracker.Views.Log
{
    public partial class LogView : BaseReactiveContentPage<LogViewModel>
    {
        private object lockScroll = new object();

        public LogView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LstMain.ItemSelected += LstMain_ItemSelected;
            BtnSendLog.Clicked += BtnSendLog_Clicked;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.LogList,
                v => v.LstMain.ItemsSource));

            registerDisposable.Add(this.OneWayBind(
                ViewModel,
                vm => vm.SendLogCommand,
                v => v.BtnSendLog.Command));

            registerDisposable.Add(this.OneWayBind(
                 ViewModel,
                 vm => vm.Notification,
                 v => v.NotificationControl.Text));

            return base.CreateBindings(registerDisposable);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            LstMain.ItemSelected -= LstMain_ItemSelected;
            BtnSendLog.Clicked -= BtnSendLog_Clicked;
        }

        /// <summary>
        /// Clearing the selection straight away keeps a tapped row from staying highlighted.
        /// </summary>
        private void LstMain_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Runs alongside the bound SendLogCommand: the notification sits above the list for three
        /// seconds, then the list is raised back over it.
        /// </summary>
        private async void BtnSendLog_Clicked(object sender, EventArgs e)
        {
            MainGrid.RaiseChild(NotificationControl);
            await Task.Delay(3000);
            MainGrid.RaiseChild(LstMain);
        }
    }
}
