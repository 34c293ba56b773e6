using System.Collections.ObjectModel;
using System.Linq;
using SmartTracker.Models;

namespace SmartTracker.Extensions
{
    public static class MessageCollectionExtensions
    {
        /// <summary>
        /// Inserts the message after every message created at or before it, so the chat stays in
        /// time order.
        /// </summary>
        public static void AddItem(this ObservableCollection<Message> messages, Message message)
        {
            var index = messages.Count;
            while (index > 0 && messages[index - 1].Created > message.Created)
            {
                index--;
            }

            messages.Insert(index, message);
        }

        /// <summary>
        /// True when a message with the same direction, text and time is already in the list.
        /// </summary>
        public static bool ContainsMessage(this ObservableCollection<Message> messages, Message message)
        {
            return messages.Any(m => m.Direction == message.Direction && m.Value == message.Value && m.Created == message.Created);
        }
    }
}
