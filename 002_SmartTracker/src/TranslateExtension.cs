/*
 * Markup extension that returns Localization.GetText's string for Text, an empty string when Text
 * is null, and Text itself when no translation is found.
 */
using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SmartTracker.Services;

namespace SmartTracker
{
    // You exclude the 'Extension' suffix when using in Xaml markup
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public TranslateExtension()
        { }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }

            string translation = Localization.GetText(Text);

            // A missing key shows its own text.
            if(translation == null)
            {
                translation = Text;
            }

            return translation;
        }
    }
}
