/*
 * Registers a renderer for every Xamarin.Forms Button in the app, since the Button alias in the
 * export attribute names the Forms type. Its only override passes property changes to
 * ButtonRenderer, so buttons look and behave exactly as the base renderer makes them.
 */
using System.ComponentModel;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SmartTracker.Droid.Renderers;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using AImage = Android.Media.Image;
using Button = Xamarin.Forms.Button;
using Color = Xamarin.Forms.Color;
using Android.Support.V4.Content;
using Android.Graphics.Drawables;
using Android.Views.Animations;

[assembly: ExportRenderer(typeof(Button), typeof(SmartTracker.Droid.Renderers.GenericButtonRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class GenericButtonRenderer : ButtonRenderer
    {
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }
    }
}
