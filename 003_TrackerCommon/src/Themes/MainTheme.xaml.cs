/*
 * Resource dictionary that copies each entry of a new ColorTheme into itself, then loads its own
 * XAML entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tracker.Common.Themes
{
    public partial class MainTheme : ResourceDictionary
    {
        public MainTheme()
        {
            foreach (var keyValuePair in new ColorTheme())
            {
                Add(keyValuePair.Key, keyValuePair.Value);
            }

            // Runs after the copy loop, so the XAML entries are added on top of the copied ones.
            InitializeComponent();
        }
    }
}
