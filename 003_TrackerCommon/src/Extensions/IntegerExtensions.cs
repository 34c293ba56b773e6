using System;

namespace Tracker.Common.Extensions
{
    /// <summary>
    /// Integer counterpart of the double Unix-seconds conversion.
    /// </summary>
    public static class IntegerExtensions
    {
        /// <summary>
		/// Convert a Int a DateTimeOffset
		/// </summary>
		/// <returns>The date time offset.</returns>
		/// <param name="seconds">Unix time seconds.</param>
		public static DateTimeOffset ToDateTimeOffset(this int seconds) => DateTimeOffset.FromUnixTimeSeconds(seconds);
    }
}
