/*
 * Resource dictionary whose entries come from its companion XAML markup when it is constructed.
 */
using Xamarin.Forms;

namespace SmartTracker.Themes
{
    public partial class ColorTheme : ResourceDictionary
    {
        public ColorTheme()
        {
            InitializeComponent();
        }
    }
}
