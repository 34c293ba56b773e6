using System.Globalization;
using Tracker.Common.Services;

namespace Tracker.Common.Providers.CultureProvider
{
    /// <summary>
    /// The culture of the running process, as a two-letter language code ("en", "es", ...).
    /// </summary>
    public class CultureService : ICultureService
    {
        public string GetCurrent()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }
}
