/*
 * Draws the label's text itself, scaling the font so the text fits the view and placing each line
 * according to the element's horizontal and vertical alignment. OnDraw does all the work on every
 * redraw. OnElementPropertyChanged triggers that redraw and refreshes the accessibility
 * description whenever Text changes.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views.Animations;
using Android.Widget;
using Android.Text;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using AView = Android.Views.View;
using XColor = Xamarin.Forms.Color;

[assembly: ExportRenderer(typeof(AdaptativeLabel), typeof(SmartTracker.Droid.Renderers.AdaptativeLabelRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class AdaptativeLabelRenderer : VisualElementRenderer<AdaptativeLabel>
    {
        /// <summary>
        /// View groups skip OnDraw by default, so clearing the will-not-draw flag is what makes the
        /// override below run at all.
        /// </summary>
        public AdaptativeLabelRenderer() { this.SetWillNotDraw(false); }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // Null, empty or whitespace-only text draws nothing beyond what the base renderer
            // draws.
            if (string.IsNullOrWhiteSpace(this.Element.Text))
                return;

            //the entire text
            string[] lines = this.Element.Text.Split('\n');

            TextPaint paint;
            Android.Graphics.Rect textBounds;
            float lineOffset = 0;
            foreach (var line in lines)
            {
                
                textBounds = new Android.Graphics.Rect();
                paint = new TextPaint();

                paint.Color = this.Element.TextColor.ToAndroid();
                paint.TextSize = (float)Element.FontSize;

                // The fit is measured on the whole Text, newlines included, at the element's
                // FontSize, so every line gets the same scaled size.
                paint.GetTextBounds(Element.Text, 0, Element.Text.Length, textBounds);

                var ratioWidth = Width / (float)textBounds.Width();
                var ratioHeight = Height / (float)textBounds.Height();
                // The smaller of the two view-to-text ratios is used so the text fits both ways: a
                // 300x50 view with 100x25 bounds gives 3 and 2, so ratio 2 turns size 14 into 28
                // before CorrectionSize multiplies it.
                var ratio = ratioWidth < ratioHeight ? ratioWidth : ratioHeight;

                paint.TextSize = paint.TextSize * ratio * this.Element.CorrectionSize;

                // Bold or Italic changes the typeface only after the size is fixed; any other
                // value, including both flags together, keeps the default typeface.
                switch (Element.FontAttributes)
                {
                    case FontAttributes.Bold:
                        paint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
                        break;
                    case FontAttributes.Italic:
                        paint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Italic));
                        break;
                    default:
                        break;
                }

                // Bounds are measured again for this line alone at the final size and typeface;
                // they drive all placement below.
                paint.GetTextBounds(line, 0, line.Length, textBounds);

                // With several lines, the top and bottom are doubled, so a line spanning -20 to 5
                // is treated as -40 to 10, which widens the vertical spacing used below.
                if (lines.Length != 1)
                {
                    textBounds.Set(textBounds.Left, textBounds.Top * 2, textBounds.Right, textBounds.Bottom * 2);
                }

                int x = 0;
                int y = 0;
                // Each case shifts by the bounds' left edge so the ink, not the glyph origin,
                // lands at the view's left edge, centre or right edge; integer division rounds the
                // centre down.
                switch (Element.HorizontalTextAlignment)
                {
                    case TextAlignment.Start:
                        x = -textBounds.Left;
                        break;
                    case TextAlignment.Center:
                        x = Width / 2 - textBounds.CenterX();
                        break;
                    case TextAlignment.End:
                        x = Width - textBounds.Width() - textBounds.Left;
                        break;
                    default:
                        break;
                }
                switch (Element.VerticalTextAlignment)
                {
                    // Start falls through to Center, so both centre vertically. With several
                    // lines, the first line moves up by the gap from its centre to its top, and
                    // each later line moves down by its height less 2: doubled bounds -40 to 10
                    // give -25, then 23 for the next line.
                    case TextAlignment.Start:
                    case TextAlignment.Center:
                        y = Height / 2 - textBounds.CenterY();
                        if (lines.Length > 1)
                        {
                            if (lineOffset == 0)
                            {
                                lineOffset -= textBounds.CenterY() - textBounds.Top;
                                break;
                            }
                            lineOffset += (textBounds.Height() - 2);
                        }
                        break;
                    case TextAlignment.End:
                        // End alignment does not use lineOffset, so lines with this setting are drawn at
                        // the same y.
                        y = Height - textBounds.Height() - textBounds.Top;
                        break;
                    default:
                        break;
                }

                // The extra pixel is added to every line's baseline, whatever the alignment.
                canvas.DrawText(line, x, y + lineOffset + 1, paint);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                // The description joins AutomationId and Text with an underscore, for example
                // score_12, and Invalidate schedules OnDraw so the new text is rescaled and drawn.
                this.ContentDescription = this.Element.AutomationId + "_" + this.Element.Text;
                this.Invalidate();
            }
        }
    }
}
