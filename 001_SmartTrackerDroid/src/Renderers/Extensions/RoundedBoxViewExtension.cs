/*
 * Gives an Android view a rounded, bordered background for a RoundedBoxView. InitializeFrom builds
 * a new GradientDrawable in the control's BackgroundColor, installs it, then calls the corner and
 * border helpers. Those helpers act only when the view's Background is a GradientDrawable. Each
 * call replaces the previous drawable.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;


namespace SmartTracker.Droid.Renderers.Extensions
{
    public static class RoundedBoxViewExtension
    {
        public static void InitializeFrom(this View nativeControl, RoundedBoxView formsControl)
        {
            // A null view or a null control leaves the background untouched.
            if (nativeControl == null || formsControl == null)
            {
                return;
            }

            var nativeDrawable = new GradientDrawable();
            nativeDrawable.SetColor(formsControl.BackgroundColor.ToAndroid());

            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
            {
                nativeControl.Background = nativeDrawable;
            }
            else
            {
                nativeControl.SetBackground(nativeDrawable);
            }

            nativeControl.UpdateCornerRadius(formsControl.CornerRadius, formsControl);
            nativeControl.UpdateBorder(formsControl.BorderColor, formsControl.BorderThickness);
        }

        static void UpdateBorder(this View nativeControl, Color color, int thickness)
        {
            var background = nativeControl.Background as GradientDrawable;
            if (background != null)
            {
                // Thickness is multiplied by 3 to give pixels: BorderThickness 2 gives a 6-pixel
                // stroke.
                int borderSize = thickness * 3;
                background.SetStroke(borderSize, color.ToAndroid());
            }
        }

        static void UpdateCornerRadius(this View nativeControl, double cornerRadius, RoundedBoxView formsControl = null)
        {
            var background = nativeControl.Background as GradientDrawable;
            if (background != null)
            {
                if (formsControl != null)
                {
                    background.SetColor(formsControl.BackgroundColor.ToAndroid());
                }

                // CornerRadius is multiplied by 3.7: a radius of 10 becomes 37 pixels.
                background.SetCornerRadius((float)(cornerRadius * 3.7));
            }
        }
    }
}
