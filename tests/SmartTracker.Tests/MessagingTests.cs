using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Android;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Extensions;
using SmartTracker.Models;
using SmartTracker.Services;
using SmartTracker.ViewModels.Messaging;
using Xamarin.Forms;
using Xunit;
using Device = SmartTracker.Host.Device;

namespace SmartTracker.Tests
{
    // Job: menu → Messaging; the conversation comes oldest first, a sent message reaches the server and shows in the list.
    [Collection("App")]
    public class MessagingJobTests
    {
        [Fact]
        public void SentMessageReachesTheServerAndShowsInTheConversation()
        {
            TrackerTests.LogIn();
            Assert.Null(Device.Tap("BtnNavigateToMessaging"));
            Assert.True(Device.WaitFor("MessagingView", TimeSpan.FromSeconds(10)));
            Assert.True(TrackerTests.Eventually(() => Device.Screen().Contains("ChatListView 0: "), 10));
            var times = Device.OnMain(() => ((MessagingViewModel)AndroidDevice.ShownPages.Last(p => p.GetType().Name == "MessagingView").BindingContext).Events.Select(m => m.Created).ToList());
            Assert.Equal(times.OrderBy(t => t), times);

            var text = "On my way " + Guid.NewGuid().ToString("N").Substring(0, 6);
            foreach (var sent in new[] { text, text + " again" })
            {
                Assert.Null(Device.Type("EntryInputBox", sent));
                Assert.Null(Device.Tap("BtnSendMessage"));
                Assert.True(TrackerTests.Eventually(() => Device.Screen().Contains("EntryInputBox: " + Environment.NewLine), 10));
            }
            Assert.Matches($"ChatListView \\d+: {text} \\|", Device.Screen());
            // Both come from this phone, the second as much as the first.
            Assert.Equal(new[] { 1, 1 }, Device.OnMain(() => ((MessagingViewModel)AndroidDevice.ShownPages.Last(p => p.GetType().Name == "MessagingView").BindingContext).Events.Where(m => m.Value.StartsWith(text)).Select(m => m.Direction).ToArray()));
            using var http = new HttpClient();
            Assert.Contains(text, http.GetStringAsync("http://www.messages.example/outbound/data/v1/messages?format=json&app=Test&identifier=" + CommonsSettings.PHONE_ID).Result);
        }
    }

    // Rules of the chat: time order, no message twice, nothing blank sent.
    public class MessagingTests
    {
        static readonly DateTime Morning = new DateTime(2025, 1, 30, 8, 0, 0);

        [Fact]
        public void MessagesStayInTimeOrderAndEqualTimesKeepArrivalOrder()
        {
            var chat = new ObservableCollection<Message>();

            chat.AddItem(new Message(2, "second", Morning.AddMinutes(5)));
            chat.AddItem(new Message(2, "first", Morning));
            chat.AddItem(new Message(1, "third", Morning.AddMinutes(5)));

            Assert.Equal(new[] { "first", "second", "third" }, chat.Select(m => m.Value));
        }

        [Fact]
        public void NewChatMessageShowsOnceWithoutReloading()
        {
            var chat = new MessagingViewModel(new FakeServices());
            BufferedItem Item(int direction) => new BufferedItem { MessageDirection = direction, EventMessage = new EventMessage { EventID = EventIdEnums.Message, EventValue = "restored " + chat.GetHashCode(), Created = Morning } };

            foreach (var item in new[] { Item(1), Item(1), Item(2) })
                MessagingCenter.Send<object, BufferedItem>(item, CommonsSettings.MESSAGE_CENTER_NEW_CHAT, item);

            Assert.Equal(new[] { 1, 2 }, chat.Events.Select(m => m.Direction));
        }

        [Fact]
        public void BlankMessageIsNotSent()
        {
            var sent = new List<object>();
            var services = new FakeServices();
            services.Map[typeof(IRequestsBufferService)] = Fake.Of<IRequestsBufferService>((m, a) => { sent.Add(a[0]); return null; });
            var chat = new MessagingViewModel(services) { InputText = "  " };

            Assert.False(((ICommand)chat.SendMessageCommand).CanExecute(null));
            chat.InputText = "";
            ((ICommand)chat.SendMessageCommand).Execute(null);

            Assert.Empty(sent);
            Assert.Empty(chat.Events);
        }
    }
}
