/*
 * Entry subclass that adds no members and only serves as a distinct type.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class EntryWithoutBorder : Entry
    {
        public EntryWithoutBorder() { }
    }
}
