using System;
using SmartTracker.Enums;

namespace SmartTracker.Models
{
    /// <summary>
    /// One location fix. Speed is in km/h.
    /// </summary>
    public class GpsData
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Accuracy { get; set; }

        public double Speed { get; set; }

        public double Altitude { get; set; }

        public int Heading { get; set; }

        public DateTime TimeStamp { get; set; }

        public LocationProvider ProviderUsed { get; set; }

        public int Satellite { get; set; }

        public override string ToString()
        {
            return FormattableString.Invariant($"{Latitude:0.000000}, {Longitude:0.000000}, accuracy {Accuracy:0.#} m, speed {Speed:0.#} km/h, {ProviderUsed}");
        }
    }
}
