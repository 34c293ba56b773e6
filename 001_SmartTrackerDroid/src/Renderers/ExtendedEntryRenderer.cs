/*
 * Clears the native background of an ExtendedEntry whose HasBorder is false. This happens when the
 * element is attached and again after every property change while HasBorder stays false; with
 * HasBorder true the default background is left alone.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SmartTracker.Droid.Renderers;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedEntry), typeof(SmartTracker.Droid.Renderers.ExtendedEntryRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class ExtendedEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                if (Element is ExtendedEntry extendedEntry)
                {
                    // A transparent colour replaces the EditText background drawable, which on
                    // Android also draws the default underline.
                    if (!extendedEntry.HasBorder)
                        Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Any property change clears the background again when the entry has no border.
            if (Control != null && Element is ExtendedEntry extendedEntry && !extendedEntry.HasBorder)
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }
    }
}
