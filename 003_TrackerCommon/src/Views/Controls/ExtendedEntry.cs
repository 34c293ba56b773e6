/*
 * Extends Entry with four bindable properties for font, horizontal alignment, border and a
 * validity flag. Each CLR property is a thin GetValue/SetValue wrapper over its static
 * BindableProperty, so bindings, styles and code all read and write the same stored value.
 */
using Xamarin.Forms;

namespace Tracker.Common.Views.Controls
{
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty FontProperty = BindableProperty.Create(
            propertyName: "Font",
            returnType: typeof(Font),
            declaringType: typeof(ExtendedEntry),
            defaultValue: default(Font));

        public static readonly BindableProperty XAlignProperty = BindableProperty.Create(
          propertyName: "XAlign",
          returnType: typeof(TextAlignment),
          declaringType: typeof(ExtendedEntry),
          defaultValue: TextAlignment.Start);

        /// <summary>
        /// Defaults to true, so a border is requested unless HasBorder is explicitly set to false.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty = BindableProperty.Create(
          propertyName: "HasBorder",
          returnType: typeof(bool),
          declaringType: typeof(ExtendedEntry),
          defaultValue: true);

        /// <summary>
        /// Binds two-way by default, so a binding on TextIsValid with no Mode given also copies
        /// values set on the control back to the source property.
        /// </summary>
        public static readonly BindableProperty TextIsValidProperty = BindableProperty.Create(propertyName: "TextIsValid", returnType: typeof(bool), declaringType: typeof(ExtendedEntry), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);



        public bool TextIsValid
        {
            get { return (bool)GetValue(TextIsValidProperty); }
            set { SetValue(TextIsValidProperty, value); }
        }

        public Font Font
        {
            get { return (Font)GetValue(FontProperty); }
            set { SetValue(FontProperty, value); }
        }

        public TextAlignment XAlign
        {
            get { return (TextAlignment)GetValue(XAlignProperty); }
            set { SetValue(XAlignProperty, value); }
        }

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set { SetValue(HasBorderProperty, value); }
        }

    }
}
