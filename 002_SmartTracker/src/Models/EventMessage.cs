using System;
using System.Globalization;
using System.Text;
using SmartTracker.Common;
using SmartTracker.Enums;

namespace SmartTracker.Models
{
    /// <summary>
    /// One event of the phone tracker. ToString gives the frame text the gateway receives:
    /// phone id, UTC time (yyyyMMddHHmmss), event id, latitude, longitude, speed (km/h), heading,
    /// altitude, accuracy, battery %, charging status, connected (1/0), map view open (1/0),
    /// activity, and the event value as UTF-8 hex, separated by commas.
    /// </summary>
    public class EventMessage
    {
        public string PhoneId { get; set; }

        public DateTime Created { get; set; }

        public EventIdEnums EventID { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Speed { get; set; }

        public int Heading { get; set; }

        public double Altitude { get; set; }

        public double Accuracy { get; set; }

        public int Battery { get; set; }

        public BatteryPhoneStatus Charging { get; set; }

        public bool IsConnected { get; set; }

        public bool MapViewOpened { get; set; }

        public ActivityStatus Activity { get; set; }

        public string EventValue { get; set; }

        /// <summary>
        /// Without a location the current fix is used; a fix with coordinates becomes the
        /// previously sent location.
        /// </summary>
        public static EventMessage Create(int battery, DateTime created, EventIdEnums eventId, BatteryPhoneStatus charging, bool isConnected,
                                          bool mapViewOpened, ActivityStatus activity, string eventValue = null, GpsData location = null)
        {
            location = location ?? CurrentGeoposition.CurrentStaticLocation ?? new GpsData();

            if (location.Latitude != 0 || location.Longitude != 0)
            {
                CurrentGeoposition.PrevSendedLocation = location;
            }

            return new EventMessage
            {
                PhoneId = CommonsSettings.PHONE_ID,
                Created = created,
                EventID = eventId,
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                Speed = location.Speed,
                Heading = location.Heading,
                Altitude = location.Altitude,
                Accuracy = location.Accuracy,
                Battery = battery,
                Charging = charging,
                IsConnected = isConnected,
                MapViewOpened = mapViewOpened,
                Activity = activity,
                EventValue = eventValue
            };
        }

        public override string ToString()
        {
            var value = EventValue == null ? string.Empty : BitConverter.ToString(Encoding.UTF8.GetBytes(EventValue)).Replace("-", "");

            return string.Join(",", PhoneId, Created.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture), (int)EventID,
                FormattableString.Invariant($"{Latitude:0.000000},{Longitude:0.000000},{Speed:0.#},{Heading},{Altitude:0.#},{Accuracy:0.#}"),
                Battery, (int)Charging, IsConnected ? 1 : 0, MapViewOpened ? 1 : 0, (int)Activity, value);
        }
    }
}
