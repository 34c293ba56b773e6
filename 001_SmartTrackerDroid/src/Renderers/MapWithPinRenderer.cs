/*
 * Shows a MapWithPin's vehicle on Google Maps as a marker rotated to its heading, with a
 * translucent circle around the fix and, when DrawMapLines is set, a line through the recorded
 * fixes. On attach, the NavigationBarColor resource becomes an Android colour and the native map
 * is requested. OnMapReady sets up the map, listens to camera changes and replays a GpsData
 * change. From then on, each GpsData change moves the map, swaps the marker, redraws the circle
 * and extends the line. Errors go to the user warning exception service.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Views;
using SmartTracker.Exceptions;
using SmartTracker.Interfaces;
using SmartTracker.Models;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

[assembly: ExportRenderer(typeof(MapWithPin), typeof(SmartTracker.Droid.Renderers.MapWithPinRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class MapWithPinRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter
    {
        /// <summary>
        /// Null until OnMapReady, so GpsData changes before then are ignored.
        /// </summary>
        private GoogleMap nativeMap;

        private MapWithPin mapWithPin;
        /// <summary>
        /// The single circle and marker now on the map; each redraw removes the previous one first.
        /// </summary>
        private Circle lastCircle;
        private Marker lastMarker;
        /// <summary>
        /// Collects every point of the route, so each polyline drawn from it starts at the first
        /// recorded fix.
        /// </summary>
        private PolylineOptions polylineOptions;

        private Color formsColor;
        private Android.Graphics.Color droidColor;

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                formsColor = (Color)Xamarin.Forms.Application.Current.Resources["NavigationBarColor"];
                // Forms colour channels run from 0 to 1 and are scaled to bytes, so 0.2 becomes
                // 51. Alpha stays at full.
                droidColor = new Android.Graphics.Color((byte)Math.Round(formsColor.R * 255), (byte)Math.Round(formsColor.G * 255), (byte)Math.Round(formsColor.B * 255));
                polylineOptions = new PolylineOptions();
                polylineOptions.InvokeColor(droidColor.ToArgb());
                mapWithPin = (MapWithPin)e.NewElement;
                // The native map arrives later, in OnMapReady.
                Control.GetMapAsync(this);
            }
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            // Seeds the control with the static current location; this needs mapWithPin to have
            // been set in OnElementChanged.
            mapWithPin.GpsData = CurrentGeoposition.CurrentStaticLocation;
        }

        protected override void OnMapReady(GoogleMap map)
        {
            nativeMap = map;
            nativeMap.UiSettings.ZoomControlsEnabled = false;
            nativeMap.UiSettings.MyLocationButtonEnabled = false;
            nativeMap.UiSettings.RotateGesturesEnabled = false;
            nativeMap.MyLocationEnabled = false;
            // Clear removes any markers, circles and lines already on the map.
            nativeMap.Clear();

            // Both adapter methods return null, so Google Maps shows its default info window.
            nativeMap.SetInfoWindowAdapter(this);
            nativeMap.CameraChange += NativeMap_CameraChange;

            // Replays a GpsData change so that a fix received before the map was ready is drawn
            // now.
            OnElementPropertyChanged(mapWithPin, new PropertyChangedEventArgs(nameof(MapWithPin.GpsData)));
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            return null;
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == nameof(MapWithPin.GpsData))
            {
                if (nativeMap == null)
                    return;

                try
                {
                    mapWithPin.MoveToRegion(new Xamarin.Forms.Maps.Position(mapWithPin.GpsData.Latitude, mapWithPin.GpsData.Longitude));

                    var coordinate = new LatLng(mapWithPin.GpsData.Latitude, mapWithPin.GpsData.Longitude);

                    MarkerOptions markerOptions = new MarkerOptions()
                        .SetIcon(GetPointMap(mapWithPin.GpsData.Heading))
                        .SetPosition(coordinate);

                    lastMarker?.Remove();
                    lastMarker = nativeMap.AddMarker(markerOptions);
                    // Anchoring at the centre keeps the rotated icon centred on the coordinate.
                    lastMarker.SetAnchor(0.5f, 0.5f);

                    var cameraPosition = nativeMap.CameraPosition;
                    cameraPosition.Target = coordinate;

                    // The handler reads only GpsData and the visible region, not these arguments,
                    // so this call just redraws the circle for the new fix.
                    NativeMap_CameraChange(this, new GoogleMap.CameraChangeEventArgs(cameraPosition));

                    if (polylineOptions == null)
                    {
                        polylineOptions = new PolylineOptions();
                        polylineOptions.InvokeColor(droidColor.ToArgb());
                    }

                    // A fix at exactly 0,0 is left out of the route.
                    if (mapWithPin.GpsData.Latitude != 0 || mapWithPin.GpsData.Longitude != 0)
                    {
                        if (mapWithPin.DrawMapLines)
                        {
                            polylineOptions.Add(coordinate);
                            // Each call adds a new polyline holding every point collected so far,
                            // on top of the earlier ones.
                            nativeMap.AddPolyline(polylineOptions);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<Tracker.Common.Services.IUserWarningExceptionService>().RegisterException(ex.Message, ex);
                }
            }
        }

        private void NativeMap_CameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            // Before the first fix there is no vehicle to draw the circle around.
            if (mapWithPin.GpsData == null)
                return;

            var fillColor = droidColor;
            // The fill uses a copy of the navigation colour with alpha Round(63.75) = 64 of 255,
            // about a quarter opacity. droidColor itself keeps full alpha for the outline.
            fillColor.A = (byte)Math.Round(63.75);
            var distance = GetKmIsShownInScreen() * 50; // max distance / 2 in km * 100
            // The radius in metres is the larger of half of Accuracy and the visible width in km
            // times 50. For a 2 km wide view with Accuracy 30, 15 is less than 100, so the radius
            // is 100; with Accuracy 400 it is 200.
            var radius = (mapWithPin.GpsData.Accuracy / 2) < distance ? distance : (mapWithPin.GpsData.Accuracy / 2);
            // The circle stays on the vehicle, wherever the camera looks.
            var circleOptions = new CircleOptions().InvokeCenter(new LatLng(mapWithPin.GpsData.Latitude, mapWithPin.GpsData.Longitude)).InvokeRadius(radius).InvokeFillColor(fillColor);

            circleOptions.InvokeStrokeColor(droidColor.ToArgb());

            lastCircle?.Remove();
            lastCircle = nativeMap.AddCircle(circleOptions);
        }

        private BitmapDescriptor GetPointMap(float rotation)
        {
            // Rotates the map_point image by the heading in degrees. The rotated bitmap grows to
            // hold the turned image, and the resource is decoded again on every call.
            Matrix matrix = new Matrix();
            matrix.PostRotate(rotation);

            var source = GetBitmap();
            return BitmapDescriptorFactory.FromBitmap(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true));
        }

        private Bitmap GetBitmap()
        {
            return BitmapFactory.DecodeResource(Resources, Resource.Drawable.map_point);
        }

        /// <summary>
        /// Measures the visible map width along its top edge, FarLeft to FarRight, in kilometres;
        /// the Distance round trip returns the same number.
        /// </summary>
        private double GetKmIsShownInScreen()
        {
            var bounds = nativeMap.Projection.VisibleRegion;
            var topLeft = new Xamarin.Forms.Maps.Position(bounds.FarLeft.Latitude, bounds.FarLeft.Longitude);
            var topRight = new Xamarin.Forms.Maps.Position(bounds.FarRight.Latitude, bounds.FarRight.Longitude);

            return Distance.FromKilometers(GetDistance(topLeft, topRight, false)).Kilometers;
        }

        private double GetDistance(Xamarin.Forms.Maps.Position coordinateA, Xamarin.Forms.Maps.Position coordinateB, bool inMiles)
        {
            // Haversine distance on a sphere of radius 6371 km, or 3959 miles. Min(1, ...) keeps
            // Asin in range when rounding pushes the root past 1. Two equator points 1 degree of
            // longitude apart give about 111.2 km.
            int R = inMiles ? 3959 : 6371;
            var latitude = ToRadian(coordinateB.Latitude - coordinateA.Latitude);
            var longitud = ToRadian(coordinateB.Longitude - coordinateA.Longitude);

            var a = Math.Sin(latitude / 2) * Math.Sin(latitude / 2) + Math.Cos(ToRadian(coordinateA.Latitude)) *
            Math.Cos(ToRadian(coordinateB.Latitude)) * Math.Sin(longitud / 2) * Math.Sin(longitud / 2);

            var b = 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            return R * b;
        }

        public double ToRadian(double degrees)
        {
            return (Math.PI / 180) * degrees;
        }
    }
}
