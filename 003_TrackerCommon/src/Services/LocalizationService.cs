using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Tracker.Common.Providers.CultureProvider;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tracker.Common.Services
{
    public class LocalizationService : ILocalizationService
    {
        private const string ResourceId = "Tracker.Common.Resources.Resources";
        private CultureInfo currentCulture;

        //The different locales implemented in the app
        private readonly List<string> Locales = new List<string>() { "en", "es", "de", "el", "fr", "pl" };

        private readonly ResourceManager resMgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);


        public LocalizationService()
        {
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                currentCulture = currentCulture ?? new CultureInfo(Locale());
                return currentCulture;
            }
        }

        public string GetText(string key)
        {
            if (key == null)
                return string.Empty;

            string res;

            if (CurrentCulture != null)
                res = resMgr.GetString(key, CurrentCulture);
            else
                res = resMgr.GetString(key);

            return res;
        }

        public string Locale()
        {
            //Get System Culture
            string current = DependencyService.Get<ICultureService>().GetCurrent();

            //Is in Locales List?
            if (!Locales.Contains(current))
                return Locales[0];

            //If yes => return
            return current;
        }
    }
}
