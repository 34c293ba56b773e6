/*
 * A cell whose constructor loads its XAML and adds a tap recognizer with no handler to GridCell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Cells
{
    public partial class TripDetailViewCell : ViewCell
    {
        public TripDetailViewCell()
        {
            InitializeComponent();

            GridCell?.GestureRecognizers?.Add(new TapGestureRecognizer());
        }
    }
}
