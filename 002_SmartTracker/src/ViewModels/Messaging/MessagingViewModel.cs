/*
 * Holds the chat screen's message list. On appearing, when the network checker reports a
 * connection, it downloads the chat as JSON, converts the first ten messages to local time and
 * appends those not already listed, in reverse of the received order. Sending adds the typed text
 * to the list at once, wraps it in an event message carrying battery, connectivity and activity
 * data, and queues it in the requests buffer. Items broadcast on MESSAGE_CENTER_NEW_CHAT are
 * appended as well unless ContainsMessage finds them already present. The lockMessages object is
 * taken around every addition to Events so these paths do not interleave.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Environments;
using SmartTracker.Extensions;
using SmartTracker.Models;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Services;

namespace SmartTracker.ViewModels.Messaging
{
    public class MessagingViewModel : BaseReactiveViewModel
    {
        private readonly IBatteryService batteryService = null;
        private readonly IConnectionApiService connectionApiService = null;
        private readonly ILocalizationService localizationService = null;
        private readonly ISmartLocationService smartLocationService = null;
        private readonly IRequestsBufferService requestsBufferService = null;
        private readonly IKeyboardService keyboardService = null;

        private ObservableCollection<Message> events = new ObservableCollection<Message>();
        private ReactiveCommand<Unit, Unit> sendMessageCommand = null;
        private IObservable<bool> sendMessageCommandCanExecute = null;

        private string inputText = null;
        private ObservableAsPropertyHelper<bool> isBusy = null;
        private bool fromServer = false;

        /* ***** Objeto usado pra lockar a lista no momento de adicionar mensagens ****/
        private object lockMessages = new object();

        public MessagingViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public MessagingViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.batteryService = this.dependencyService.Get<IBatteryService>();
            this.connectionApiService = this.dependencyService.Get<IConnectionApiService>();
            this.localizationService = this.dependencyService.Get<ILocalizationService>();
            this.smartLocationService = this.dependencyService.Get<ISmartLocationService>();
            this.requestsBufferService = this.dependencyService.Get<IRequestsBufferService>();
            this.keyboardService = this.dependencyService.Get<IKeyboardService>();
            // Buffered chat items published under MESSAGE_CENTER_NEW_CHAT by any sender are routed
            // to AddBufferedMessage for as long as this subscription holds.
            Xamarin.Forms.MessagingCenter.Subscribe<object, BufferedItem>(this, CommonsSettings.MESSAGE_CENTER_NEW_CHAT, this.AddBufferedMessage);
        }

        public bool IsBusy => this.isBusy.Value;

        public ReactiveCommand<Unit, Unit> SendMessageCommand => this.sendMessageCommand;

        public ObservableCollection<Message> Events { get => this.events; set => this.RaiseAndSetIfChanged(ref this.events, value); }

        public string InputText { get => this.inputText; set => this.RaiseAndSetIfChanged(ref this.inputText, value); }

        /// <summary>
        /// Inicialização do ChatViewModel
        /// </summary>
        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
            await this.UpdateChat();
        }

        protected override void InitializeCommand()
        {
            base.InitializeCommand();

            // Enables sending only when InputText has a non-whitespace character.
            this.sendMessageCommandCanExecute = this.WhenAnyValue(vm => vm.InputText, text => !string.IsNullOrWhiteSpace(text));
            this.sendMessageCommand = ReactiveCommand.CreateFromTask(async () => await SendMessageCommandExecute(), this.sendMessageCommandCanExecute);
            this.HookPropertiesToCommands();
        }

        private void HookPropertiesToCommands()
        {
            // IsBusy is true while a send is running, including the await on the requests buffer.
            this.sendMessageCommand.IsExecuting.ToProperty(this, vm => vm.IsBusy, out this.isBusy);
        }

        private async Task SendMessageCommandExecute()
        {
            // Guards direct calls; whitespace-only text is already blocked by the CanExecute
            // stream.
            if (string.IsNullOrEmpty(this.InputText))
            {
                return;
            }

            DateTime created = DateTime.UtcNow;
            // Drops the sub-second part; for example 12:00:05.7 becomes 12:00:05.0, matching the
            // whole-second precision of the yyyyMMddHHmmss format used for downloaded messages.
            created = created.AddTicks(-created.Ticks % TimeSpan.TicksPerSecond);
            // The displayed message uses local time, while the event message below keeps the UTC
            // value.
            var message = new Message((int)MessageDirection.ClientSide, InputText, created.ToLocalTime());
            // When fromServer is set, only this one message takes direction 2, because the flag is
            // reset straight away.
            if (this.fromServer)
            {
                message.Direction = 2;
                this.fromServer = false;
            }
            else
            {
                message.Direction = (int)MessageDirection.ClientSide;
            }

            lock (this.lockMessages)
            {
                this.Events.AddItem(message);
            }

            // The event reads InputText before the field is cleared at the end of the method.
            var eventMessage = EventMessage.Create(this.batteryService.GetBatteryStatus(), created, Enums.EventIdEnums.Message, this.batteryService.GetBatteryChargingStatus(), this.networkConnectionChecker.IsConnected, default, this.smartLocationService.ActivityStatus, this.InputText, default);

            await this.requestsBufferService.SendToBuffer(new BufferedItem { 
                EventMessage = eventMessage,
                MessageDirection = message.Direction
            });

            // Clearing the text also disables the send command through its CanExecute stream.
            this.InputText = string.Empty;
        }

        /// <summary>
        /// Adiciona a mensagem do item do buffer à lista de chat
        /// </summary>
        private void AddBufferedMessage(object sender, BufferedItem item)
        {
            // Rebuilds a chat message from the buffered item's direction, event text and creation
            // time.
            var message = new Message(item.MessageDirection, item.EventMessage.EventValue, item.EventMessage.Created);
            if (!this.Events.ContainsMessage(message))
            {
                lock (this.lockMessages)
                {
                    this.Events.AddItem(message);
                }
            }
        }

        /// <summary>
        /// Atualiza a lista de chat
        /// </summary>
        private async Task UpdateChat()
        {
            try
            {
                // Refreshes IsConnected before it is read; when offline, the chat is left
                // unchanged.
                this.networkConnectionChecker.Check();

                if (this.networkConnectionChecker.IsConnected)
                {
                    var apiResponse = await this.connectionApiService.GetJson(AppInfo.ClientName, CommonsSettings.PHONE_ID);

                    var json = string.Empty;
                    using (var responseStream = apiResponse.GetResponseStream())
                    using (var reader = new System.IO.StreamReader(responseStream))
                    {
                        json = reader.ReadToEnd();
                    }

                    // Dates in the JSON are parsed with the whole-second format yyyyMMddHHmmss.
                    var result = JsonConvert.DeserializeObject<JsonResult>(json,
                        new IsoDateTimeConverter
                        {
                            DateTimeFormat = "yyyyMMddHHmmss"
                        });

                    // A null result or an empty message list leaves the chat unchanged.
                    if (result != null && result.Messages.Any())
                    {
                        // Only the first ten received messages are converted and kept; the rest
                        // are discarded.
                        result.Messages = this.ParseDateTimeOfMessagesToLocalDateTime(result.Messages.Take(10));
                        this.AddMessagesToEventList(result.Messages);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the download or parsing is registered for a user warning and
                // logged, and the list keeps what it already had.
                this.userWarningException.RegisterException(ex.Message, ex);
                this.logService.Error("Can't update chat", ex);
            }
        }

        /// <summary>
        /// Updates each message's Created in place, then collects the same objects into a list; the
        /// foreach assignment compiles only because Message is a class.
        /// </summary>
        private System.Collections.Generic.List<Message> ParseDateTimeOfMessagesToLocalDateTime(System.Collections.Generic.IEnumerable<Message> messages)
        {
            foreach (var message in messages)
            {
                message.Created = message.Created.ToLocalTime();
            }

            return messages.ToList();
        }

        private void AddMessagesToEventList(System.Collections.Generic.IEnumerable<Message> messages)
        {
            // Reverses the received order so the last received message is added first; items
            // already present are skipped.
            messages = messages.Reverse();
            lock (this.lockMessages)
            {
                foreach (var item in messages)
                {
                    if (!this.Events.ContainsMessage(item))
                    {
                        this.Events.AddItem(item);
                    }
                }
            }
        }
    }
}
