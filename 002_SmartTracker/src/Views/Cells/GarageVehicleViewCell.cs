/*
 * A Xamarin.Forms list cell that sets no view and declares no members.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Cells
{
    public class GarageVehicleViewCell : ViewCell
    {
        public GarageVehicleViewCell()
        {
        }
    }
}
