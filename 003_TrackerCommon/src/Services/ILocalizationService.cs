/*
 * Declares access to the current culture, a locale string and text lookup by key.
 */
using System.Globalization;

namespace Tracker.Common.Services
{
    public interface ILocalizationService
    {
        CultureInfo CurrentCulture { get; }

        string Locale();

        string GetText(string key);
    }
}
