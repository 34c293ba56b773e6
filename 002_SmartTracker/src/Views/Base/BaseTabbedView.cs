/*
 * A Xamarin.Forms TabbedPage with no added behaviour, used as the base of the reactive tabbed
 * view.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Base
{
    public class BaseTabbedView : TabbedPage
    {

        public BaseTabbedView()
        {

        }
    }
}
