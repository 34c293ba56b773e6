using System;
using System.Globalization;
using SmartTracker.Helper;
using Xamarin.Forms;

namespace SmartTracker.Converters
{
    /// <summary>
    /// Formats a number with up to two decimals followed by the unit given as parameter
    /// (a CommonEnums.Units), e.g. 12.5 and Km give "12.5 km".
    /// </summary>
    public class StringWithUnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string unit = string.Empty;
            switch (parameter)
            {
                case CommonEnums.Units.Km:
                    unit = " km";
                    break;
                case CommonEnums.Units.Consume:
                    unit = " l";
                    break;
                case CommonEnums.Units.ConsumeKilometer:
                    unit = " l/km";
                    break;
            }
            return string.Format(culture, "{0:0.##}{1}", value, unit);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
