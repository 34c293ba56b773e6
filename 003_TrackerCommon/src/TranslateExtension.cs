using System;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tracker.Common
{
    // You exclude the 'Extension' suffix when using in Xaml markup
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly ILocalizationService localizationService;

        public string Text { get; set; }

        public TranslateExtension()
        {
            // The service is resolved once per markup use, so an implementation must be registered
            // with DependencyService before any XAML using this extension is loaded.
            this.localizationService = DependencyService.Get<ILocalizationService>();
        }

        public object ProvideValue(IServiceProvider serviceProvider) 
        {
            // A missing key yields an empty string rather than passing null to the localization
            // service.
            if (Text == null)
            {
                return string.Empty;
            }

            var translation = localizationService.GetText(Text);

            // When no translation exists the key itself is shown, so untranslated text still
            // appears on screen.
            return translation == null ? Text : translation;
        }
    }
}
