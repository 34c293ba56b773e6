/*
 * A Xamarin.Forms ContentView with no added behaviour, used as a base by the reactive content
 * view.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Base
{
    public class BaseContentView : ContentView
    {
        public BaseContentView()
        {
        }
    }
}
