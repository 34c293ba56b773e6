/*
 * Android renderer for ChatEditor that keeps the native hint and line limit in step with the
 * element, and grows or shrinks the editor's height as the text wraps onto more or fewer lines.
 */
using System.ComponentModel;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using SmartTracker.Droid.Renderers;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ChatEditor), typeof(ChatEditorRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class ChatEditorRenderer : EditorRenderer
    {
        /// <summary>
        /// This field is static, so the last line count seen is shared by every ChatEditor rather
        /// than kept per editor.
        /// </summary>
        public static int lastLineCount = 1;

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            
            if (e.NewElement != null)
            {
                var customEditor = (this.Element as ChatEditor);
                
                Control.Hint = customEditor.PlaceholderText;

                Control.SetMaxLines(customEditor.MaxLines);
                Control.SetSingleLine(false);

                // A handler is added for each new element and keeps the ChatEditor captured at
                // that time for the MaxLines check.
                Control.TextChanged += (object sender, Android.Text.TextChangedEventArgs args) =>
                {
                    var element = (this.Element as ChatEditor);

                    // Beyond MaxLines, neither the height nor the stored count changes.
                    if (Control.LineCount > customEditor.MaxLines)
                        return;

                    // Growing adds one LineHeight to the rendered height: with height 40 and
                    // LineHeight 20, going from 1 to 2 lines requests 60. Shrinking takes a single
                    // LineHeight off the request.
                    if (Control.LineCount > lastLineCount)
                    {
                        element.HeightRequest = element.Height + Control.LineHeight;
                    }
                    else if (Control.LineCount > 0 && Control.LineCount < lastLineCount)
                    {
                        element.HeightRequest -= Control.LineHeight;
                    }

                    // Empty text resets the count and requests the base height of 40.
                    if (Control.LineCount == 0)
                    {
                        lastLineCount = 1;
                        element.HeightRequest = 40;
                        return;
                    }

                    lastLineCount = Control.LineCount;
                };
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            base.OnElementPropertyChanged(sender, e);

            var element = (this.Element as ChatEditor);

            if (e.PropertyName == ChatEditor.PlaceholderTextProperty.PropertyName)
            {
                Control.Hint = element.PlaceholderText;
            }

            if (e.PropertyName == ChatEditor.MaxLinesProperty.PropertyName)
            {
                Control.SetMaxLines(element.MaxLines);
                Control.SetSingleLine(false);
            }
        }
    }
}
