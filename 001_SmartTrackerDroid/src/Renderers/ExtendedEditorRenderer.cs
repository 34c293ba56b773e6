/*
 * Makes a read-only ExtendedEditor act as selectable static text on Android. The settings are
 * applied once, when the element is attached, so a later change of IsReadOnly is not reapplied by
 * this renderer.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Views.TextureView;
using Android.Widget;
using System.Timers;
using Android.OS;
using static Android.OS.AsyncTask;

[assembly: ExportRenderer(typeof(ExtendedEditor), typeof(SmartTracker.Droid.Renderers.ExtendedEditorRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class ExtendedEditorRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                if (Element is ExtendedEditor editor)
                {
                    if (editor != null)
                    {
                        if (editor.IsReadOnly)
                        {
                            // A transparent background drops the look of an edit box, and
                            // inside-inset scroll bars sit within the padding.
                            Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                            Control.ScrollBarStyle = ScrollbarStyles.InsideInset;

                            Control.SetTextIsSelectable(true);
                            // Selection is switched on first. The raw input type is then set to
                            // Null without changing the text transformation, so the text can still
                            // be selected while no input type class is offered.
                            Control.SetRawInputType(Android.Text.InputTypes.Null);
                        }
                    }
                }
            }
        }
    }
}
