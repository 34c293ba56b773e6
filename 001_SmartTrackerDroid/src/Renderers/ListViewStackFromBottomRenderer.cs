/*
 * Makes the native list of a ListViewStackFromBottom fill from its bottom edge, so a few rows sit
 * at the bottom and new rows appear there.
 */
using SmartTracker.Droid.Extensions;
using SmartTracker.Droid.Renderers;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using System.ComponentModel;
using Xamarin.Forms;
using SmartTracker.ViewModels;
using SmartTracker.Views.Cells;
using Android.Graphics.Drawables;
using SmartTracker.ViewModels.Messages;
using Android.Animation;
using Android.App;

[assembly: ExportRenderer(typeof(SmartTracker.Views.Controls.ListViewStackFromBottom), typeof(SmartTracker.Droid.Renderers.ListViewStackFromBottomRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class ListViewStackFromBottomRenderer : ListViewRenderer
    {
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // The flag is set on every property change once Control exists, not at element
            // creation. It therefore takes hold with the first property change after the native
            // list is made.
            if (Control != null)
            {
                Control.StackFromBottom = true;
            }
        }
    }
}
