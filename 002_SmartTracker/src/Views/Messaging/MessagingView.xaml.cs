/*
 * Chat page that binds the send button, the message list and the input box to its view model, and
 * keeps the input above the on-screen keyboard. Keyboard and list-selection handlers are attached
 * in OnAppearing and detached in OnDisappearing, so they run only while the page is shown.
 * Keyboard events are moved to the main thread, resize a grid row on iOS, and then scroll to the
 * newest event.
 */
using System;
using SmartTracker.Views.Base;
using Xamarin.Forms;
using System.Linq;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using SmartTracker.ViewModels.Messaging;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using SmartTracker.Services;
using System.Windows.Input;
using SmartTracker.Models;

namespace SmartTracker.Views.Messaging
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MessagingView : BaseReactiveContentPage<MessagingViewModel>
	{
		#region Fields
		/// <summary>
		/// Resolved once in the constructor; keyboard notifications are registered and unregistered
		/// on every appearance.
		/// </summary>
		private readonly IKeyboardService keyboardService;
        #endregion

        #region Init
        public MessagingView()
		{
			InitializeComponent();

			keyboardService = DependencyService.Get<IKeyboardService>();
        }
        #endregion

        #region Event Handlers
        protected override void OnAppearing()
        {
            base.OnAppearing();

            keyboardService.RegisterForKeyboardNotifications();
            keyboardService.KeyboardWillShow += KeyboardService_KeyboardWillShow;
            keyboardService.KeyboardWillHide += KeyboardService_KeyboardWillHide;
            // Each subscription here has a matching removal in OnDisappearing, so handlers do not
            // pile up when the page appears again.
            ChatListView.ItemSelected += ChatListView_ItemSelected;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.SendMessageCommand, v => v.BtnSendMessage.Command));
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.Events, v => v.ChatListView.ItemsSource));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.InputText, v => v.EntryInputBox.Text));

            // While the view model is busy, the send button shows its executing state and the
            // entry is disabled; ObserveOn moves these UI updates onto the main thread.
            registerDisposable.Add(this.WhenAnyValue(v => v.ViewModel.IsBusy)
                                        .ObserveOn(RxApp.MainThreadScheduler)
                                        .Subscribe(value =>
                                        {
                                            this.BtnSendMessage.IsExecuting = value;
                                            this.EntryInputBox.IsEnabled = !value;
                                        }));

            return base.CreateBindings(registerDisposable);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            keyboardService.UnRegisterForKeyboardNotifications();
            keyboardService.KeyboardWillShow -= KeyboardService_KeyboardWillShow;
            keyboardService.KeyboardWillHide -= KeyboardService_KeyboardWillHide;
            ChatListView.ItemSelected -= ChatListView_ItemSelected;
        }

        private void ChatListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection keeps chat rows from staying highlighted and lets the same
            // row be tapped again.
            ChatListView.SelectedItem = null;
        }

        private void KeyboardService_KeyboardWillHide(object sender, KeyboardEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                keyboard.IsVisible = false;

                // On iOS, the third grid row acts as a spacer for the keyboard, and hiding the
                // keyboard collapses it back to zero height.
                if (Device.RuntimePlatform == Device.iOS)
                    MainGrid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Absolute);

                ScrollToBottom();
            });
        }

        private void KeyboardService_KeyboardWillShow(object sender, KeyboardEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                keyboard.IsVisible = true;

                if (Device.RuntimePlatform == Device.iOS)
                    MainGrid.RowDefinitions[2].Height = new GridLength(e.Height, GridUnitType.Absolute);

                ScrollToBottom();
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Scrolls the chat to the bottom.
        /// </summary>
        private void ScrollToBottom()
        {
            // LastOrDefault returns null when there are no events, so an empty chat skips the
            // scroll instead of scrolling to a missing item.
            var lastEvent = ViewModel.Events.LastOrDefault();
            if (lastEvent != null)
                ChatListView.ScrollTo(lastEvent, ScrollToPosition.MakeVisible, false);
        }
        #endregion
    }
}
