/*
 * Label subclass that always makes its text bold and, only on iOS, forces white text; the second
 * constructor also sets text, alignment and size.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
            FontAttributes = FontAttributes.Bold;

            // This runs in the constructor, so a TextColor assigned afterwards, as from XAML,
            // replaces the white.
            if (Device.RuntimePlatform == Device.iOS)
                TextColor = Color.White;
        }

        /// <summary>
        /// This does not chain to the parameterless constructor, so the bold and iOS steps are
        /// repeated here; fontSize defaults to 22.
        /// </summary>
        public CustomLabel(string text, TextAlignment textAlignment = TextAlignment.Start, int fontSize = 22)
        {
            Text = text;
            HorizontalTextAlignment = textAlignment;
            FontSize = fontSize;
            FontAttributes = FontAttributes.Bold;

            if (Device.RuntimePlatform == Device.iOS)
                TextColor = Color.White;
        }
    }
}
