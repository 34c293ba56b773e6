/*
 * Shows the app's log as numbered lines and lets the user queue the log file for sending. On
 * appearing, a subscription to the log service's LastLogText passes each new text to UpdateLog,
 * which appends it on the main thread. The send command puts a LogFile event into the requests
 * buffer and shows a status notification for one second, while a flag blocks repeated sends.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive.Concurrency;

using Xamarin.Forms;
using ReactiveUI;
using System.Reactive;

using Tracker.Common.Common;
using Tracker.Common.Enums;
using Tracker.Common.Services;
using Tracker.Services.Log;

using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using SmartTracker.Enums;
using SmartTracker.Common;

namespace SmartTracker.ViewModels
{
    public class LogViewModel : BaseReactiveViewModel
    {
        readonly ILocalizationService localizationService;
        readonly IRequestsBufferService requestsBufferService;

        ReactiveCommand<Unit, Unit> sendLogCommand;

        ObservableCollection<string> logList = new ObservableCollection<string>();

        object helperLogList;
        string notification;
        bool isNotificating;
        int lineNumber = 0;

        /// <summary>
        /// Lets the model be created with no arguments, resolving its services through
        /// CustomDependencyService.Instance.
        /// </summary>
        public LogViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public LogViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            requestsBufferService = this.dependencyService.Get<IRequestsBufferService>();
            localizationService = this.dependencyService.Get<ILocalizationService>();
        }

        public ReactiveCommand<Unit, Unit> SendLogCommand => sendLogCommand;

        public ObservableCollection<string> LogList
        {
            get => logList;
            set => this.RaiseAndSetIfChanged(ref logList, value);
        }

        public string Notification
        {
            get => notification;
            set => this.RaiseAndSetIfChanged(ref notification, value);
        }

        public object HelperLogList
        {
            get => helperLogList;
            set => this.RaiseAndSetIfChanged(ref helperLogList, value);
        }

        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();

            // The subscription is made on the first appearance and kept, so a line is added once
            // however often the page appears.
            subscription = subscription ?? logService
                .WhenAnyValue(x => x.LastLogText)
                .Subscribe((x) =>
                {
                    UpdateLog(x);
                });
        }

        protected override void InitializeCommand()
        {
            base.InitializeCommand();
            sendLogCommand = ReactiveCommand.Create(SendLogCommandExecute);            
        }

        /// <summary>
        /// Runs only when no notification is in progress: it queues the LogFile event, shows the
        /// status text for 1000 ms, then clears both the text and the flag, so taps during that
        /// second are ignored.
        /// </summary>
        async void SendLogCommandExecute()
        {
            if (!isNotificating)
            {
                isNotificating = true;
                await requestsBufferService.SendToBuffer(EventIdEnums.LogFile);
                this.Notification = global::Tracker.Common.Common.Settings.Status;
                await Task.Delay(1000);
                this.Notification = null;
                isNotificating = false;
            }  
        }

        private void UpdateLog(string newLine)
        {
            // The add runs on the main thread because the list is bound to the UI. lineNumber is
            // incremented there as well, so numbers start at 0 and follow add order, e.g. "0 -
            // started", then "1 - ...".
            Device.BeginInvokeOnMainThread(() =>
            {
                this.LogList.Add($"{lineNumber++} - {newLine}");
                // A new object never equals the old one, so this raises a change notification
                // after every added line.
                HelperLogList = new object();
            });
        }

    }
}
