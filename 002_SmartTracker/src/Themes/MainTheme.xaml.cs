/*
 * Resource dictionary that copies every ColorTheme entry into itself, then loads its own XAML
 * markup.
 */
using Xamarin.Forms;

namespace SmartTracker.Themes
{
    public partial class MainTheme : ResourceDictionary
    {
        public MainTheme()
        {
            foreach (var item in new ColorTheme())
            {
                Add(item.Key, item.Value);
            }

            // Called after the copy, so the color keys already exist while this markup loads.
            InitializeComponent();
        }
    }
}
