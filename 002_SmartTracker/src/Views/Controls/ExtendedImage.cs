/*
 * A view holding three plain string properties; they are not bindable, so bindings cannot target
 * them.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class ExtendedImage : View
    {
        public string SourceStart { get; set; }
        public string SourceComplete { get; set; }
        public string Name { get; set; }
    }
}
