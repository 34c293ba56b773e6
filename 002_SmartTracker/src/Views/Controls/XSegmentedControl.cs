/*
 * A bare view type whose static ImageSize is shared by all instances.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class XSegmentedControl : View
    {
        public static int ImageSize { get; set; }

        public XSegmentedControl()
        {
        }
    }
}
