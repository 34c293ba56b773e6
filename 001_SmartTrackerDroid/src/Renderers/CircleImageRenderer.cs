/*
 * Draws a Forms CircleImage on Android as a circle. DrawChild clips the view to a circle, fills
 * that circle with FillColor, draws the child image inside the clip, then strokes a border ring in
 * BorderColor. Changes to the border, fill or source invalidate the view so that DrawChild runs
 * again. If the custom drawing throws, the plain base drawing is used instead.
 */
using System;
using System.ComponentModel;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using ReactiveUI;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AImage = Android.Media.Image;


[assembly: ExportRenderer(typeof(CircleImage), typeof(SmartTracker.Droid.Renderers.CircleImageRenderer))]
namespace SmartTracker.Droid.Renderers
{
    [Preserve(AllMembers = true)]
    public class CircleImageRenderer : ImageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                // Only on first attach, and only before Lollipop, the view is moved to a software
                // layer, on which the circular ClipPath in DrawChild then runs.
                if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                {
                    SetLayerType(Android.Views.LayerType.Software, null);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only these four properties force a redraw here; other changes rely on the base
            // renderer.
            if (e.PropertyName == CircleImage.BorderColorProperty.PropertyName ||
            e.PropertyName == CircleImage.BorderThicknessProperty.PropertyName ||
            e.PropertyName == CircleImage.FillColorProperty.PropertyName ||
            e.PropertyName == Image.SourceProperty.PropertyName)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Clip the image with specified path.
        /// </summary>
        /// <param name="canvas">Canvas.</param>
        /// <param name="child">Child.</param>
        /// <param name="drawingTime">Drawing time.</param>
        /// <returns><c>true</c>, if child was drawn, <c>false</c> otherwise.</returns>
        protected override bool DrawChild(Canvas canvas, Android.Views.View child, long drawingTime)
        {
            try
            {
                int radius = System.Math.Min(Width, Height) / 2;
                int strokeWidth = 0;
                Path path;
                Paint paint;

                float border = ((CircleImage)Element).BorderThickness;
                if (border > 0)
                {
                    float density = Xamarin.Forms.Forms.Context.Resources.DisplayMetrics.Density;
                    // Border thickness is in device-independent units: with BorderThickness 2 and
                    // density 3, strokeWidth is Ceiling(6 + 0.5) = 7 pixels.
                    strokeWidth = (int)System.Math.Ceiling((border * density) + 0.5f);  // For preliminary Device Independent Pixel.
                }
                // Pulls the circle in by half the stroke, using integer division, so the ring
                // stays inside the view: a 200 by 150 view with stroke 7 gives radius 75 - 3 = 72.
                radius -= strokeWidth / 2;
                path = new Path();
                path.AddCircle(Width / 2.0f, Height / 2.0f, radius, Android.Graphics.Path.Direction.Ccw);
                // Save pairs with the Restore after the child is drawn, so only the fill and the
                // image are clipped, not the border.
                canvas.Save();
                canvas.ClipPath(path);

                paint = new Paint();
                paint.AntiAlias = true;
                paint.SetStyle(Paint.Style.Fill);
                paint.Color = ((CircleImage)Element).FillColor.ToAndroid();
                canvas.DrawPath(path, paint);
                paint.Dispose();

                bool result = base.DrawChild(canvas, child, drawingTime);
                canvas.Restore();

                path = new Path();
                path.AddCircle(Width / 2, Height / 2, radius, Path.Direction.Ccw);
                if (strokeWidth > 0)
                {
                    paint = new Paint();
                    paint.AntiAlias = true;
                    paint.StrokeWidth = strokeWidth;
                    paint.SetStyle(Paint.Style.Stroke);
                    paint.Color = ((CircleImage)Element).BorderColor.ToAndroid();
                    canvas.DrawPath(path, paint);
                    paint.Dispose();
                }
                path.Dispose();

                return result;
            }
            catch (Exception)
            {
            }

            // Reached only when the custom drawing throws; the child is then drawn with no clip,
            // fill or border.
            return base.DrawChild(canvas, child, drawingTime);
        }
    }
}
