/*
 * ListView that hides row separators from construction onward.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class ChatListView : ListView
    {
        public ChatListView()
        {
            this.SeparatorVisibility = SeparatorVisibility.None;
        }
    }
}
