/*
 * Defines a view that carries only a bindable fill color; it has no drawing or layout code of its
 * own, so the value is simply stored for whatever reads it.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class CircleView : View
    {
        /// <summary>
        /// OneWay means a bound source pushes its color into the view, but setting it here does not
        /// update the source.
        /// </summary>
        public static readonly BindableProperty CircleFillColorProperty
            = BindableProperty.Create(nameof(CircleFillColor),
                                      typeof(Color),
                                      typeof(CircleView),
                                      default(Color),
                                      BindingMode.OneWay);

        public Color CircleFillColor
        {
            get { return (Color)GetValue(CircleFillColorProperty); }
            set { SetValue(CircleFillColorProperty, value); }
        }
    }
}
