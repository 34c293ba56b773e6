using System;
using Tracker.Common.Enums.Extensions;

namespace Tracker.Common.Extensions
{
	/// <summary>
	/// Conversions from raw numeric device values to dates, distances and time spans.
	/// </summary>
	public static class DoubleExtensions
	{
		/// <summary>
		/// Convert a double to a DateTimeOffset
		/// </summary>
		/// <returns>The date time offset.</returns>
		/// <param name="seconds">Unix time seconds.</param>
		public static DateTimeOffset ToDateTimeOffset(this double seconds) => DateTimeOffset.FromUnixTimeSeconds((long)seconds);

		/// <summary>
		/// Convert Double to representation on string on km with unit.
		/// </summary>
		/// <param name="value">The context value.</param>
		/// <param name="source">The current context value unit.</param>
		/// <returns>Distance string</returns>
		public static string ToKilometers(this double value, DistanceTypeUnits source, bool includeUnit = true, string stringFormat = null)
		{
			// Stays 0 for a source value outside the listed units.
			var km = 0.0;

			switch (source)
			{
				case DistanceTypeUnits.Millimeter:
					// For example, 2,500,000 mm becomes 2.5 km.
					km = (value / 1000000);
					break;
				case DistanceTypeUnits.Centimeter:
					km = (value / 100000);
					break;
				case DistanceTypeUnits.Decimeter:
					km = (value / 10000);
					break;
				case DistanceTypeUnits.Meter:
					km = (value / 1000);
					break;
				case DistanceTypeUnits.Decameter:
					km = (value / 100);
					break;
				case DistanceTypeUnits.Hectometer:
					km = (value / 10);
					break;
				case DistanceTypeUnits.Kilometer:
					km = value; // original
					break;
			}

			// stringFormat is passed straight to double.ToString and uses the current culture.
			if (!includeUnit)
				return km.ToString(stringFormat);

			return km.ToString(stringFormat) + " km";
		}

		/// <summary>
		/// Convert Double to TimeSpan
		/// </summary>
		/// <returns>The time span.</returns>
		/// <param name="value">Value.</param>
		/// <param name="source">Source.</param>
		public static TimeSpan ToTimeSpan(this double value, TimeTypeUnits source)
		{
			// Stays zero for a source value outside the listed units.
			var timeSpan = new TimeSpan();

			switch (source)
			{
				case TimeTypeUnits.Second:
					timeSpan = TimeSpan.FromSeconds(value);
					break;
				case TimeTypeUnits.Minute:
					timeSpan = TimeSpan.FromMinutes(value);
					break;
				case TimeTypeUnits.Hour:
					timeSpan = TimeSpan.FromHours(value);
					break;
				case TimeTypeUnits.Day:
					timeSpan = TimeSpan.FromDays(value);
					break;
				case TimeTypeUnits.Week:
					timeSpan = TimeSpan.FromDays(value * 7);
					break;
				case TimeTypeUnits.Month:
					// Month has no fixed length, so it is rejected.
					throw new ArgumentException($"{TimeTypeUnits.Month} is not supported.", "source");
			}

			return timeSpan;
		}
	}
}
