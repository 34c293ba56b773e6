/*
 * Code-behind for a master-detail root page whose constructor only loads its XAML layout.
 */
using SmartTracker.Views.Master.AppPage;
using SmartTracker.ViewModels;
using SmartTracker.ViewModels.Master;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Master
{
    public partial class MasterDetailRootPage : MasterDetailPage
    {
        public MasterDetailRootPage()
        {
            // Builds the child elements declared in this page's XAML markup.
            InitializeComponent();
        }
    }
}
