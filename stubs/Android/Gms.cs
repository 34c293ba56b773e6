// Stand-in for Google Play services as 001 calls them: Android.Gms.Location (activity recognition) and Android.Gms.Maps (the map view and what it shows).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;

namespace Android.Gms.Location
{
    public class DetectedActivity : Java.Lang.Object, IParcelable
    {
        public const int InVehicle = 0, OnBicycle = 1, OnFoot = 2, Still = 3, Unknown = 4, Tilting = 5, Walking = 7, Running = 8;

        public DetectedActivity(int activityType, int confidence)
        {
            Type = activityType;
            Confidence = confidence;
        }

        public int Type { get; }

        public int Confidence { get; }
    }

    public class ActivityRecognitionResult : Java.Lang.Object, IParcelable
    {
        public ActivityRecognitionResult(IList<DetectedActivity> probableActivities, long time, long elapsedRealtimeMillis)
        {
            ProbableActivities = probableActivities;
        }

        public IList<DetectedActivity> ProbableActivities { get; }

        public DetectedActivity MostProbableActivity => ProbableActivities.OrderByDescending(a => a.Confidence).FirstOrDefault();

        /// <summary>The result the recognition put into the intent, or null.</summary>
        public static ActivityRecognitionResult ExtractResult(Intent intent) =>
            intent?.Extras?.Values.Values.OfType<ActivityRecognitionResult>().FirstOrDefault();
    }
}

namespace Android.Gms.Location
{
    public static class ActivityRecognition
    {
        public static ActivityRecognitionClient GetClient(Context context) => ActivityRecognitionClient.Instance;
    }

    /// <summary>Keeps the pending intents that asked for activity updates; each activity the device detects starts their services with the result.</summary>
    public class ActivityRecognitionClient : Java.Lang.Object
    {
        internal static readonly ActivityRecognitionClient Instance = new ActivityRecognitionClient();
        readonly List<PendingIntent> requests = new List<PendingIntent>();

        public System.Threading.Tasks.Task RequestActivityUpdatesAsync(long detectionIntervalMillis, PendingIntent callbackIntent)
        {
            requests.Remove(callbackIntent);
            requests.Add(callbackIntent);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task RemoveActivityUpdatesAsync(PendingIntent callbackIntent)
        {
            requests.Remove(callbackIntent);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        internal void Report(int activityType)
        {
            var result = new ActivityRecognitionResult(new List<DetectedActivity> { new DetectedActivity(activityType, 100) }, 0, 0);
            foreach (var intent in requests.Select(r => r.Intents[0]).ToList())
                Application.Context.StartService(new Intent(intent, intent.ComponentType).PutExtra("com.google.android.location.internal.EXTRA_ACTIVITY_RESULT", result));
        }
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : Android.Views.View
    {
        readonly GoogleMap map = new GoogleMap();

        public MapView(Context context) : base(context) { }

        /// <summary>The map is handed over later, from the main loop, as on a device.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback) => MainLoop.Post(() => callback.OnMapReady(map));
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; } = true;

        public bool MyLocationButtonEnabled { get; set; } = true;

        public bool RotateGesturesEnabled { get; set; } = true;
    }

    /// <summary>Keeps what it shows in Shapes; the camera stays where it is put.</summary>
    public class GoogleMap : Java.Lang.Object
    {
        readonly List<Java.Lang.Object> shapes = new List<Java.Lang.Object>();

        internal GoogleMap() { }

        public event EventHandler<CameraChangeEventArgs> CameraChange;

        public UiSettings UiSettings { get; } = new UiSettings();

        public bool MyLocationEnabled { get; set; }

        public CameraPosition CameraPosition { get; } = new CameraPosition(new LatLng(0, 0), 2);

        /// <summary>A fixed span of 0.05 degrees around the camera's target.</summary>
        public Projection Projection => new Projection(CameraPosition.Target);

        public IReadOnlyList<Java.Lang.Object> Shapes => shapes;

        internal IInfoWindowAdapter InfoWindowAdapter { get; private set; }

        public void Clear() => shapes.Clear();

        /// <summary>A finger panning the map: the camera looks at the target, and the map says so.</summary>
        public void Pan(LatLng target)
        {
            CameraPosition.Target = target;
            CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition));
        }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => InfoWindowAdapter = adapter;

        public Marker AddMarker(MarkerOptions options) => Add(new Marker(this, options.Position, options.Icon));

        public Polyline AddPolyline(PolylineOptions options) => Add(new Polyline(this, options.Points.ToList(), options.Color));

        public Circle AddCircle(CircleOptions options) => Add(new Circle(this, options));

        internal void Remove(Java.Lang.Object shape) => shapes.Remove(shape);

        T Add<T>(T shape) where T : Java.Lang.Object
        {
            shapes.Add(shape);
            return shape;
        }

        public interface IInfoWindowAdapter
        {
            Android.Views.View GetInfoContents(Marker marker);

            Android.Views.View GetInfoWindow(Marker marker);
        }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position) { Position = position; }

            public CameraPosition Position { get; }
        }
    }

    public class Projection : Java.Lang.Object
    {
        internal Projection(LatLng target) { VisibleRegion = new VisibleRegion(target); }

        public VisibleRegion VisibleRegion { get; }
    }

    public class VisibleRegion : Java.Lang.Object
    {
        internal VisibleRegion(LatLng target)
        {
            FarLeft = new LatLng(target.Latitude + 0.025, target.Longitude - 0.025);
            FarRight = new LatLng(target.Latitude + 0.025, target.Longitude + 0.025);
        }

        public LatLng FarLeft { get; }

        public LatLng FarRight { get; }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public LatLng Target { get; set; }

        public float Zoom { get; }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(Bitmap bitmap) { Bitmap = bitmap; }

        internal Bitmap Bitmap { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor(image);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
            return this;
        }

        public MarkerOptions SetPosition(LatLng position)
        {
            Position = position;
            return this;
        }
    }

    public class Marker : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Marker(GoogleMap map, LatLng position, BitmapDescriptor icon)
        {
            this.map = map;
            Position = position;
            Icon = icon;
        }

        public LatLng Position { get; }

        internal BitmapDescriptor Icon { get; }

        public void SetAnchor(float anchorU, float anchorV) { }

        public void Remove() => map.Remove(this);
    }

    public class CircleOptions : Java.Lang.Object
    {
        public LatLng Center { get; private set; }

        public double Radius { get; private set; }

        public int FillColor { get; private set; }

        public int StrokeColor { get; private set; }

        public CircleOptions InvokeCenter(LatLng center)
        {
            Center = center;
            return this;
        }

        public CircleOptions InvokeRadius(double radius)
        {
            Radius = radius;
            return this;
        }

        public CircleOptions InvokeFillColor(int color)
        {
            FillColor = color;
            return this;
        }

        public CircleOptions InvokeStrokeColor(int color)
        {
            StrokeColor = color;
            return this;
        }
    }

    public class Circle : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Circle(GoogleMap map, CircleOptions options)
        {
            this.map = map;
            Center = options.Center;
            Radius = options.Radius;
            FillColor = options.FillColor;
            StrokeColor = options.StrokeColor;
        }

        public LatLng Center { get; }

        public double Radius { get; }

        public int FillColor { get; }

        public int StrokeColor { get; }

        public void Remove() => map.Remove(this);
    }

    public class PolylineOptions : Java.Lang.Object
    {
        internal readonly List<LatLng> Points = new List<LatLng>();

        internal int Color { get; private set; }

        public PolylineOptions InvokeColor(int color)
        {
            Color = color;
            return this;
        }

        public PolylineOptions Add(params LatLng[] points)
        {
            Points.AddRange(points);
            return this;
        }
    }

    public class Polyline : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Polyline(GoogleMap map, IList<LatLng> points, int color)
        {
            this.map = map;
            Points = points;
            Color = color;
        }

        public IList<LatLng> Points { get; }

        public int Color { get; }

        public void Remove() => map.Remove(this);
    }
}
