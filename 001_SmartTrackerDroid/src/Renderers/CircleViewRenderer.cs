/*
 * Renders a Forms CircleView as a filled circle. FillBackGroundColor builds the fill Paint from
 * CircleFillColor on first attach and on every change of that colour. OnDraw then paints the
 * largest centred circle that fits the view. OnDraw needs paintBg, which only FillBackGroundColor
 * sets.
 */
using System;
using Android.Graphics;
using Android.OS;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CircleView), typeof(SmartTracker.Droid.Renderers.CircleViewRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class CircleViewRenderer : ViewRenderer<CircleView, Android.Views.View>
    {
        private  Canvas canvas;
        private  Paint paintBg;

        protected override void OnElementChanged(ElementChangedEventArgs<CircleView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement == null)
            {
                FillBackGroundColor(e.NewElement);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == CircleView.CircleFillColorProperty.PropertyName)
            {
                FillBackGroundColor((CircleView)sender);
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            this.canvas = canvas;

            base.OnDraw(canvas);

            float width = Width;
            float height = Height;
            // The radius is half the shorter side: a 100 by 60 view draws a circle of radius 30
            // centred at (50, 30).
            var min = Math.Min(width, height);
            canvas.DrawCircle(width / 2, height / 2, min / 2, paintBg);
        }

        private void FillBackGroundColor(CircleView circle)
        {
            // Before Lollipop the view is moved to a software layer; this runs again on every
            // colour change.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                SetLayerType(Android.Views.LayerType.Software, null);
            }

            // A new Paint replaces the old one on each colour change. The next OnDraw, which a
            // change asks for, picks it up.
            paintBg = new Paint() { Color = circle.CircleFillColor.ToAndroid(), AntiAlias = true };
            paintBg.SetStyle(Paint.Style.Fill);
        }
    }
}
