/*
 * Subclasses the Xamarin.Forms ListView; its constructor adds nothing to the base behavior.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class ListViewStackFromBottom : ListView
    {
        public ListViewStackFromBottom()
        {

        }
    }
}
