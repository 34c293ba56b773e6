using System;
using System.Globalization;
using Xamarin.Forms;

namespace SmartTracker.Converters
{
    /// <summary>
    /// Formats a date with the format string given as parameter; null gives an empty string.
    /// </summary>
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IFormattable)?.ToString(parameter as string, culture) ?? value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
