/*
 * An Image subclass with three bindable values for drawing it as a circle: border thickness,
 * border color and fill color. Each is declared two-way by default, so a binding also picks up
 * values set on the control.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class CircleImage : Image
    {
        /// <summary>
        /// The defaults are a thickness of 0, a white border and a transparent fill. The values are
        /// only stored here and read back through GetValue.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(CircleImage), 0, BindingMode.TwoWay);

        public int BorderThickness
        {
            get { return (int)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleImage), Color.White, BindingMode.TwoWay);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(CircleImage), Color.Transparent, BindingMode.TwoWay);

        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }
    }
}
