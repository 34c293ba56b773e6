/*
 * Defines a view that holds a single bindable fill colour and nothing else; it has no drawing or
 * layout code, so CircleFillColor only matters where something reads it.
 */
using Xamarin.Forms;

namespace Tracker.Common.Views.Controls
{
    public class CircleView:View
    {
        public static readonly BindableProperty CircleFillColorProperty = BindableProperty.Create(
            propertyName: "CircleFillColor",
            returnType: typeof(Color),
            declaringType: typeof(CircleView),
            defaultValue: default(Color));
        public Color CircleFillColor
        {
            get { return (Color)GetValue(CircleFillColorProperty); }
            set { SetValue(CircleFillColorProperty, value); }
        }
    }
}
