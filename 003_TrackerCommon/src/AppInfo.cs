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

    /// <summary>
    /// App-wide settings held in static properties; every value stays null or zero until something
    /// assigns it.
    /// </summary>
    public static class AppInfo
    {
        public static Enums.Configuration.ApplicationName ApplicationName { get; set; }

        public static string AppName { get; set; }

        public static string EnvironmentName { get; set; }

        public static string LoginCustomTextTitleResource { get; set; }

        public static string LoginCustomTextDescResource { get; set; }

        public static string ClientName { get; set; }

        public static string API_KEY { get; set; }

        public static string HOST_FOR_LOGIN { get; set; }

        public static string HOST_FOR_LOGIN_WITH_IDENTITY { get; set; }

        public static string CLIENT_FOR_LOGIN_WITH_IDENTITY { get; set; }

        public static string SCOPES_FOR_LOGIN_WITH_IDENTITY { get; set; }

        public static string HTTP_HOSTNAME_DEVICE { get; set; }

        public static string HTTP_HOSTNAME_DEVICE_CONFIG { get; set; }

        public static string HTTP_HOSTNAME_USER { get; set; }

        public static string HTTP_HOSTNAME_VIEWER { get; set; }

        public static int HTTP_PORT_DEVICE { get; set; }

        public static int HTTP_PORT_DEVICE_CONFIG { get; set; }

        public static int HTTP_PORT_USER { get; set; }

        public static string AZURE_TV_NOTIFICATION_HUBNAME { get; set; }

        public static string AZURE_TV_NOTIFICATION_LISTENENDPOINT { get; set; }
    }
}
