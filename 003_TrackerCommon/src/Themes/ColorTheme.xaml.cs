/*
 * Resource dictionary whose entries come from its paired XAML markup, loaded by
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tracker.Common.Themes
{
    public partial class ColorTheme : ResourceDictionary
    {
        public ColorTheme()
        {
            InitializeComponent();
        }
    }
}
