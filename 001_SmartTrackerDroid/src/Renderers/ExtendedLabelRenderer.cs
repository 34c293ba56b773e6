/*
 * Applies an ExtendedLabel's underline, line limit and truncation mode to the native TextView
 * once, when the element is attached. Later changes to these properties are not applied by this
 * renderer.
 */
using SmartTracker.Droid.Renderers;
using SmartTracker.Enums;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedLabel), typeof(SmartTracker.Droid.Renderers.ExtendedLabelRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class ExtendedLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                if (Element is ExtendedLabel label)
                {
                    var nativeLabel = Control;

                    // Sets or clears only the underline bit and leaves the other paint flags as
                    // they are.
                    if (label.UnderlineStyle)
                        nativeLabel.PaintFlags |= Android.Graphics.PaintFlags.UnderlineText;
                    else
                        nativeLabel.PaintFlags &= ~Android.Graphics.PaintFlags.UnderlineText;

                    nativeLabel.SetMaxLines(label.MaxLines);
                    // EllipsizeMode is cast to EllipsizeModeEnum. Only Start and End are mapped;
                    // any other value leaves the TextView's Ellipsize unchanged.
                    switch ((EllipsizeModeEnum)label.EllipsizeMode)
                    {
                        case EllipsizeModeEnum.Start:
                            nativeLabel.Ellipsize = Android.Text.TextUtils.TruncateAt.Start;
                            break;
                        case EllipsizeModeEnum.End:
                            nativeLabel.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
                            break;
                    }
                }
            }
        }
    }
}
