// Stand-in for Android's views and drawing (Android.Views, Android.Widget, Android.Graphics, Android.Text, Android.Util, Android.Media, Android.Locations) and the namespaces 001 only imports.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using static System.FormattableString;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }

        public int Id { get; set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public string ContentDescription { get; set; }

        public Resources Resources => Context?.Resources ?? Resources.System;

        public Drawable Background { get; set; }

        public OverScrollMode OverScrollMode { get; set; }

        public ScrollbarStyles ScrollBarStyle { get; set; }

        public LayerType LayerType { get; private set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public void Layout(int l, int t, int r, int b)
        {
            Width = r - l;
            Height = b - t;
        }

        public void SetWillNotDraw(bool willNotDraw) { }

        /// <summary>There is no screen to redraw; a drawing is made when someone calls Draw.</summary>
        public void Invalidate() { }

        public void SetBackground(Drawable background) => Background = background;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);

        protected virtual void OnDraw(Canvas canvas) { }

        protected virtual void OnFinishInflate() { }

        internal void FinishInflate() => OnFinishInflate();
    }

    public abstract class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;

        public bool ClipToPadding { get; private set; } = true;

        public View GetChildAt(int index) => children[index];

        public void AddView(View child) => children.Add(child);

        public void SetClipToPadding(bool clipToPadding) => ClipToPadding = clipToPadding;

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            foreach (var child in children.ToList())
                DrawChild(canvas, child, 0);
        }

        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime)
        {
            child.Draw(canvas);
            return false;
        }

        internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    /// <summary>Builds views from the app's layout files (Resources/layout).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view;
            using (var stream = ResourceTable.Open(resource))
                view = Create(XElement.Load(stream));
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        View Create(XElement element)
        {
            var name = element.Name.LocalName;
            var type = typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name)
                ?? throw new InvalidOperationException("Unknown view " + name);
            var view = (View)Activator.CreateInstance(type, context);
            var id = (string)element.Attribute(android + "id");
            if (id != null)
                view.Id = ResourceTable.Id("id", id.Substring(id.IndexOf('/') + 1));
            var background = (string)element.Attribute(android + "background");
            if (background != null)
                view.Background = new ColorDrawable(Color.ParseColor(background));
            var text = (string)element.Attribute(android + "text");
            if (text != null)
                ((Android.Widget.TextView)view).Text = text;
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child));
            view.FinishInflate();
            return view;
        }
    }

    public class TextureView : View
    {
        public TextureView(Context context) : base(context) { }
    }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }

    public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 16777216 }
}

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                var before = text;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
            }
        }

        public string Hint { get; set; }

        public int MaxLines { get; private set; } = int.MaxValue;

        /// <summary>Lines as written: the stand-in does not wrap text.</summary>
        public int LineCount => text.Length == 0 ? 0 : text.Split('\n').Length;

        public int LineHeight => (int)Math.Round(TextSize * 1.2f);

        public bool TextIsSelectable { get; private set; }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public PaintFlags PaintFlags { get; set; }

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public int CurrentTextColor { get; private set; }

        public float TextSize { get; private set; } = 28;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : MaxLines;

        public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;

        public void SetRawInputType(InputTypes type) => InputType = type;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = unit == ComplexUnitType.Px ? size : size * Resources.DisplayMetrics.Density;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context) { }

        public bool StackFromBottom { get; set; }

        public ChoiceMode ChoiceMode { get; set; }

        public int CacheColorHint { get; set; }

        public void SetSelector(int resID) { }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(int argb) : this((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24)) { }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public byte A { get; set; }

        public static Color Transparent => new Color(0, 0, 0, 0);

        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            var value = Convert.ToUInt32(colorString.TrimStart('#'), 16);
            return new Color((int)(colorString.Length == 7 ? value | 0xFF000000 : value));
        }

        public static implicit operator int(Color color) => color.ToArgb();
    }

    /// <summary>Records what is drawn on it, in order, in Operations.</summary>
    public class Canvas : Java.Lang.Object
    {
        int saves;

        public List<string> Operations { get; } = new List<string>();

        public void DrawText(string text, float x, float y, Paint paint) => Operations.Add(Invariant($"text '{text}' at {x},{y} size {paint.TextSize} color {paint.Color.ToArgb():X8}"));

        public void DrawCircle(float cx, float cy, float radius, Paint paint) => Operations.Add(Invariant($"circle at {cx},{cy} radius {radius} color {paint.Color.ToArgb():X8}"));

        public void DrawPath(Path path, Paint paint) => Operations.Add(Invariant($"path {path} width {paint.StrokeWidth} color {paint.Color.ToArgb():X8}"));

        public int Save()
        {
            Operations.Add("save");
            return ++saves;
        }

        public bool ClipPath(Path path)
        {
            Operations.Add("clip " + path);
            return true;
        }

        public void Restore()
        {
            Operations.Add("restore");
            saves--;
        }
    }

    public class Paint : Java.Lang.Object
    {
        Style style = Style.Fill;

        public Color Color { get; set; }

        public bool AntiAlias { get; set; }

        public float StrokeWidth { get; set; }

        public float TextSize { get; set; } = 12;

        public Typeface Typeface { get; private set; }

        public void SetStyle(Style style) => this.style = style;

        public Style GetStyle() => style;

        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;

        /// <summary>Bounds from the text size: glyphs about 0.55 of it wide, 0.7 above the baseline and 0.2 below.</summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds) =>
            bounds.Set(0, -(int)Math.Round(TextSize * 0.7f), (int)Math.Round((end - start) * TextSize * 0.55f), (int)Math.Round(TextSize * 0.2f));

        public sealed class Style
        {
            Style() { }

            public static readonly Style Fill = new Style(), Stroke = new Style();
        }
    }

    [Flags]
    public enum PaintFlags { UnderlineText = 8 }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        public int CenterX() => (Left + Right) >> 1;

        public int CenterY() => (Top + Bottom) >> 1;
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2 }

    public class Typeface : Java.Lang.Object
    {
        Typeface(TypefaceStyle style) { Style = style; }

        public TypefaceStyle Style { get; }

        public static Typeface Default { get; } = new Typeface(TypefaceStyle.Normal);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(style);
    }

    public class Path : Java.Lang.Object
    {
        readonly List<string> parts = new List<string>();

        public void AddCircle(float x, float y, float radius, Direction dir) => parts.Add(Invariant($"circle({x},{y},{radius})"));

        public override string ToString() => string.Join(" ", parts);

        public sealed class Direction
        {
            Direction() { }

            public static readonly Direction Cw = new Direction(), Ccw = new Direction();
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal float Rotation;

        public bool PostRotate(float degrees)
        {
            Rotation += degrees;
            return true;
        }
    }

    /// <summary>Keeps a size, not pixels: the app's images are blank placeholders.</summary>
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>The result holds the rotated rectangle, as Android sizes it.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var angle = (m?.Rotation ?? 0) * Math.PI / 180;
            var cos = Math.Abs(Math.Cos(angle));
            var sin = Math.Abs(Math.Sin(angle));
            return new Bitmap((int)Math.Round(width * cos + height * sin), (int)Math.Round(width * sin + height * cos));
        }

        /// <summary>Writes a transparent PNG of the bitmap's size.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (var row = 0; row < Height; row++)
                    zlib.Write(new byte[1 + Width * 4]);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, Width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), Height);
            header[8] = 8;
            header[9] = 6;
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(stream, "IHDR", header);
            WriteChunk(stream, "IDAT", pixels.ToArray());
            WriteChunk(stream, "IEND", Array.Empty<byte>());
            return true;
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var word = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            stream.Write(word);
            stream.Write(body);
            var crc = 0xFFFFFFFFu;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
            }
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            stream.Write(word);
        }

        public sealed class CompressFormat
        {
            CompressFormat() { }

            public static readonly CompressFormat Png = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Reads the size from the PNG header of the drawable.</summary>
        public static Bitmap DecodeResource(Resources res, int id)
        {
            var header = new byte[24];
            using (var stream = ResourceTable.Open(id))
                stream.ReadExactly(header);
            return new Bitmap(BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20)));
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode
        {
            Mode() { }

            public static readonly Mode SrcAtop = new Mode();
        }
    }

    public class ColorFilter : Java.Lang.Object { }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }

        public PorterDuff.Mode Mode { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public bool FilterBitmap { get; private set; }

        public ColorFilter ColorFilter { get; private set; }

        public void SetFilterBitmap(bool filter) => FilterBitmap = filter;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }

        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        public int FillColor { get; private set; }

        public int StrokeWidth { get; private set; }

        public int StrokeColor { get; private set; }

        public float CornerRadius { get; private set; }

        public void SetColor(int argb) => FillColor = argb;

        public void SetStroke(int width, int color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetCornerRadius(float radius) => CornerRadius = radius;
    }
}

namespace Android.Text
{
    public class TextPaint : Paint { }

    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1 }

    public class TextUtils : Java.Lang.Object
    {
        public sealed class TruncateAt
        {
            TruncateAt() { }

            public static readonly TruncateAt Start = new TruncateAt(), End = new TruncateAt();
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }
}

namespace Android.Util
{
    /// <summary>Logcat: lines go to standard error.</summary>
    public static class Log
    {
        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Verbose(string tag, string msg) => Write("V", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            return msg?.Length ?? 0;
        }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2;
    }
}

namespace Android.Media
{
    public abstract class Image : Java.Lang.Object { }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public float Accuracy { get; set; }

        public float Speed { get; set; }

        public double Altitude { get; set; }

        public float Bearing { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
    }

    /// <summary>Hands each fix the device reports to the listeners, with the provider they asked for, unless it lies nearer than their minimum distance to the last fix they got.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        internal static readonly LocationManager Instance = new LocationManager();
        readonly Dictionary<ILocationListener, (string Provider, float MinDistance, Location Last)> requests = new Dictionary<ILocationListener, (string, float, Location)>();

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener) =>
            requests[listener] = (provider, minDistanceM, requests.TryGetValue(listener, out var request) ? request.Last : null);

        public void RemoveUpdates(ILocationListener listener) => requests.Remove(listener);

        internal void Report(double latitude, double longitude, float speed)
        {
            foreach (var (listener, request) in requests.ToList())
            {
                var location = new Location(request.Provider) { Latitude = latitude, Longitude = longitude, Speed = speed, Accuracy = 5 };
                if (request.Last != null && Meters(request.Last, location) < request.MinDistance)
                    continue;
                requests[listener] = (request.Provider, request.MinDistance, location);
                listener.OnLocationChanged(location);
            }
        }

        static double Meters(Location a, Location b)
        {
            double Rad(double degrees) => degrees * Math.PI / 180;
            var h = Math.Pow(Math.Sin(Rad(b.Latitude - a.Latitude) / 2), 2) + Math.Cos(Rad(a.Latitude)) * Math.Cos(Rad(b.Latitude)) * Math.Pow(Math.Sin(Rad(b.Longitude - a.Longitude) / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
        }
    }

    public class GpsStatus : Java.Lang.Object
    {
        public interface IListener
        {
            void OnGpsStatusChanged(GpsEvent e);
        }
    }

    public enum GpsEvent { Started = 1, Stopped = 2, FirstFix = 3, SatelliteStatus = 4 }
}

// Namespaces 001 imports without using a member: one type each, so they exist.
namespace Android.Animation { public class ValueAnimator : Java.Lang.Object { } }
namespace Android.Database { public interface ICursor { } }
namespace Android.Database.Sqlite { public class SQLiteDatabase : Java.Lang.Object { } }
namespace Android.Opengl { public class GLES20 : Java.Lang.Object { } }
namespace Android.Graphics.Drawables.Shapes { public class OvalShape : Java.Lang.Object { } }
namespace Android.Views.Animations { public class AlphaAnimation : Java.Lang.Object { } }
