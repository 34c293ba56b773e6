/*
 * A Xamarin.Forms map that keeps one location pin and zooms the camera around a given position.
 * Assigning the two-way bindable GpsData raises OnPropertyChanged, which on iOS passes the new
 * coordinates to UpdatePin so the pin is created or replaced. MoveToRegion picks a zoom radius
 * from app configuration: either a fixed distance or one of three distances chosen by the current
 * speed. The last constructed map is kept in a static field, so the static RestartMapLine can
 * clear its pins without holding a reference.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using SmartTracker.Models;
using SmartTracker.Services;
using static SmartTracker.Common.CommonsSettings;

namespace SmartTracker.Views.Controls
{
    public class MapWithPin : Map
    {
        /// <summary>
        /// Overwritten by each new MapWithPin, so only the most recently constructed map is reached
        /// by RestartMapLine.
        /// </summary>
        private static MapWithPin instance = null;

        public static readonly BindableProperty GpsDataProperty =
            BindableProperty.Create(nameof(GpsData), typeof(GpsData), typeof(MapWithPin), new GpsData(), BindingMode.TwoWay);
        
        public static readonly BindableProperty DrawMapLinesProperty =
            BindableProperty.Create(nameof(DrawMapLines), typeof(bool), typeof(MapWithPin), true, BindingMode.TwoWay);
        
        public MapWithPin()
        {
            instance = this;
        }

        public GpsData GpsData
        {
            get => (GpsData)GetValue(GpsDataProperty);

            set => SetValue(GpsDataProperty, value);
        }

        public bool DrawMapLines
        {
            get => (bool)GetValue(DrawMapLinesProperty);
            set => SetValue(DrawMapLinesProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only GpsData changes reach the pin, and only on iOS.
            if (propertyName == GpsDataProperty.PropertyName)
            {
                var position = new Position(GpsData.Latitude, GpsData.Longitude);
                if (Device.RuntimePlatform == Device.iOS)
                    UpdatePin(position);
            }
        }

        public void MoveToRegion(Position pos)
        {
            Distance distance;

            if (APP_CONFIGURATION_PARAMS.UseStaticCameraMap)
            {
                distance =
                    Distance.FromKilometers(APP_CONFIGURATION_PARAMS.DistanceStaticCameraMap);
            }
            else
            {
                var speed = CurrentGeoposition.CurrentStaticLocation.Speed;
                // The speed thresholds are inclusive and checked in order. For example, with
                // limits of 10 and 50, a speed of 30 uses DistanceDynamicCameraMap2, and a speed
                // of 60 falls through to DistanceDynamicCameraMap3.
                if (speed <= APP_CONFIGURATION_PARAMS
                        .MaximumSpeedToCamera1)
                {
                    distance =
                        Distance.FromKilometers(APP_CONFIGURATION_PARAMS
                            .DistanceDynamicCameraMap1);
                }
                else if (speed <= APP_CONFIGURATION_PARAMS
                             .MaximumSpeedToCamera2)
                {
                    distance =
                        Distance.FromKilometers(APP_CONFIGURATION_PARAMS
                            .DistanceDynamicCameraMap2);
                }
                else
                {
                    distance =
                        Distance.FromKilometers(APP_CONFIGURATION_PARAMS
                            .DistanceDynamicCameraMap3);
                }
            }

            // The chosen distance is the radius of the visible span, centered on pos.
            base.MoveToRegion(MapSpan.FromCenterAndRadius(pos, distance)
            );
        }

        public void AddPin(Position pos)
        {
            Pins.Add(CreatePin(pos));
        }

        public void UpdatePin(Position pos)
        {
            // Only the first pin is updated. Android moves it in place and iOS swaps in a new Pin,
            // while other platforms leave an existing pin unchanged. An empty list gets a new pin
            // on every platform.
            if (Pins.Any())
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    Pins[0].Position = pos;
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    Pins[0] = CreatePin(pos);
                }
            }
            else
            {
                AddPin(pos);
            }
        }

        protected Pin CreatePin(Position pos)
        {
            // The address text takes its coordinates from CurrentGeoposition, not from pos, and
            // formats each to six decimal places.
            return new Pin
            {
                Type = PinType.Place,
                Position = pos,
                Label = Localization.GetText("LastKnownLocation"),
                Address = $"{Localization.GetText("_latitude")}" +
                          $":{CurrentGeoposition.CurrentStaticLocation.Latitude:0.000000}" +
                          $" {Localization.GetText("_longitude")}" +
                          $":{CurrentGeoposition.CurrentStaticLocation.Longitude:0.000000}"
            };
        }

        public static void RestartMapLine()
        {
            // Does nothing if no map has been constructed yet.
            instance?.Pins?.Clear();
        }
    }
}
