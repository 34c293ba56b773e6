using SmartTracker.Services;
using Tracker.Common.Enums.Units;

namespace SmartTracker.Helpers.Translate
{
    /// <summary>
    /// Gives the localized short text of a unit: the distance unit symbol ("km", "mi"), the
    /// consumption unit symbol ("l", "gal") or the text of any other unit key.
    /// </summary>
    public class TranslateUnit
    {
        public static TranslateUnit Instance { get; } = new TranslateUnit();

        public string Translate(DistanceUnits unit)
        {
            return Translate(unit == DistanceUnits.Miles ? "mi" : "km");
        }

        public string Translate(ConsupmtionUnits unit)
        {
            return Translate(unit == ConsupmtionUnits.Gallon ? "gal" : "l");
        }

        /// <summary>
        /// A key with no translation, or asked before the texts are loaded, gives the key itself.
        /// </summary>
        public string Translate(string key)
        {
            var text = Localization.GetText(key);
            return string.IsNullOrEmpty(text) ? key : text;
        }
    }
}
