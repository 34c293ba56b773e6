/*
 * A ViewCell with no content or behaviour of its own.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Cells
{
    public class TripControlViewCell : ViewCell
    {
        public TripControlViewCell()
        {
        }
    }
}
