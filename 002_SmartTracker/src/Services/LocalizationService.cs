/*
 * Loads translated strings for the app. Locale asks the culture service for the current language,
 * keeps it if it is one of six supported codes and otherwise falls back to the first, then stores
 * the result in AppCulture. Init reads the matching embedded XML resource into a dictionary of
 * Translation key/value entries, or an empty dictionary on any error, and GetText looks keys up
 * there. LocalizationService forwards to the static class, so both share the same culture and
 * dictionary.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.Services {

    public static class Localization {
        public static string AppCulture;
        private static readonly List<string> Locales = new List<string> { "en", "de", "el", "es", "fr", "pl" };

        public static string Locale() {
            var currentCultureLanguage = DependencyService.Get<ICultureService>().GetCurrent();
            // Only an exact match counts: a value such as "en-US" is not in the list and falls
            // back to "en".
            AppCulture = Locales.Contains(currentCultureLanguage) ? currentCultureLanguage : Locales[0];
            return AppCulture;
        }

        static Dictionary<string, string> currentDictionary;

        public static string GetText(string key) {
            // Before Init has run, every key gives an empty string rather than the key itself.
            if (currentDictionary == null) {
                return string.Empty;
            }
            if (key == null) {
                return string.Empty;
            }

            // An unknown key returns itself; for example, GetText("Save") gives "Save" when no
            // translation exists.
            return currentDictionary.ContainsKey(key) ? currentDictionary[key] : key;
        }

        public static void Init() {
            try {
                 var assembly = typeof(Localization).GetTypeInfo().Assembly;
                var filename = $"SmartTracker.Core.Resources.Locale.{Localization.Locale()}.xml";
                // A missing resource makes GetManifestResourceStream return null and Load throw,
                // which the catch below handles.
                var doc = XDocument.Load(assembly.GetManifestResourceStream(filename));

                if (doc != null)
                    currentDictionary = doc.Root.Elements("Translation").ToDictionary(c => (string)c.Element("Key"), c => (string)c.Element("Value"));
                else
                    currentDictionary = new Dictionary<string, string>();
            }
            catch (System.Exception ex) {
                App.LogService.Error("Localization error", ex);
                currentDictionary = new Dictionary<string, string>();
            }
        }
    }

    public class LocalizationService : ILocalizationService {
        #region Constructor

        public LocalizationService() { }

        #endregion

        #region Fields

        CultureInfo currentCulture;

        #endregion

        #region Properties

        public string AppCulture { get { return Localization.AppCulture; } set { Localization.AppCulture = value; } }

        public CultureInfo CurrentCulture
        {
            get
            {
                // The culture is built from AppCulture on the first read only, so later changes to
                // AppCulture do not affect it.
                currentCulture = currentCulture ?? new CultureInfo(AppCulture);
                return currentCulture;
            }
        }

        #endregion

        #region Methods

        public string GetText(string key) {
            return Localization.GetText(key);
        }

        public void Init() {
            Localization.Init();
        }

        public string Locale() {
            return Localization.Locale();
        }


        #endregion
    }
}
