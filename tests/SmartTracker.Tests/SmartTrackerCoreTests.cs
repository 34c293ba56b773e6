using System;
using System.Globalization;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Helpers.Translate;
using SmartTracker.Models;
using Tracker.Common.Enums.Units;
using Xunit;

namespace SmartTracker.Tests
{
    // Rules of 002's own types: the event frame and the unit texts.
    public class SmartTrackerCoreTests
    {
        [Fact]
        public void FrameTextHasEveryFieldInOrderAndTheValueInHex()
        {
            var message = new EventMessage
            {
                PhoneId = "phone-1", Created = new DateTime(2024, 3, 5, 7, 8, 9, DateTimeKind.Utc), EventID = EventIdEnums.CheckIn,
                Latitude = 40.4167754, Longitude = -3.7037902, Speed = 12.34, Heading = 90, Altitude = 650.04, Accuracy = 5,
                Battery = 80, Charging = BatteryPhoneStatus.Charging, IsConnected = true, MapViewOpened = false,
                Activity = ActivityStatus.Driving, EventValue = "AB"
            };

            Assert.Equal("phone-1,20240305070809,3,40.416775,-3.703790,12.3,90,650,5,80,1,1,0,1,4142", message.ToString());
        }

        [Fact]
        public void MessageWithoutValueEndsTheFrameWithAnEmptyField()
        {
            var message = new EventMessage { EventID = EventIdEnums.Panic, Created = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc) };

            Assert.Equal(",20240101000000,1,0.000000,0.000000,0,0,0,0,0,0,0,0,0,", message.ToString());
        }

        [Fact]
        public void WeekOfMonthCountsFromTheFirstEvenWhenJanuaryStartsInLastYearsWeek()
        {
            // German weeks start on Monday; January 1, 2027 is a Friday in the last week of 2026.
            Assert.Equal(2, new DateTime(2027, 1, 4).GetWeekNumberOfMonth(new CultureInfo("de-DE")));
        }

        [Theory]
        [InlineData(DistanceUnits.Km, "km")]
        [InlineData(DistanceUnits.Miles, "mi")]
        public void DistanceUnitGivesItsSymbolWhenNoTextIsLoaded(DistanceUnits unit, string expected)
        {
            Assert.Equal(expected, TranslateUnit.Instance.Translate(unit));
        }

        [Theory]
        [InlineData(ConsupmtionUnits.Liters, "l")]
        [InlineData(ConsupmtionUnits.Gallon, "gal")]
        public void ConsumptionUnitGivesItsSymbolWhenNoTextIsLoaded(ConsupmtionUnits unit, string expected)
        {
            Assert.Equal(expected, TranslateUnit.Instance.Translate(unit));
        }
    }
}
