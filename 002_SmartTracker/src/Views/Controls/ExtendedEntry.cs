/*
 * Entry subclass that declares four bindable properties: Font, XAlign, HasBorder and TextIsValid.
 * Three use OneWay binding, while TextIsValid is TwoWay, so a value set on the control also flows
 * back to a bound source. The class only stores these values and contains no logic that reads or
 * applies them.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class ExtendedEntry : Entry
    {
        /// <summary>
        /// When no font has been set, the getter returns default(Font).
        /// </summary>
        public static readonly BindableProperty FontProperty
            = BindableProperty.Create(nameof(Font),
                                      typeof(Font),
                                      typeof(ExtendedEntry),
                                      default(Font),
                                      BindingMode.OneWay);

        /// <summary>
        /// Starts at TextAlignment.Start unless a binding or setter supplies another alignment.
        /// </summary>
        public static readonly BindableProperty XAlignProperty
            = BindableProperty.Create(nameof(XAlign),
                                      typeof(TextAlignment),
                                      typeof(ExtendedEntry),
                                      TextAlignment.Start,
                                      BindingMode.OneWay);

        /// <summary>
        /// Defaults to true, so HasBorder reads true until it is set to false.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty
            = BindableProperty.Create(nameof(HasBorder),
                                      typeof(bool),
                                      typeof(ExtendedEntry),
                                      true,
                                      BindingMode.OneWay);

        /// <summary>
        /// With TwoWay binding, setting TextIsValid on the control also updates the bound source
        /// property; it reads false until something sets it.
        /// </summary>
        public static readonly BindableProperty TextIsValidProperty = BindableProperty.Create(
           nameof(TextIsValid),
           typeof(bool),
           typeof(ExtendedEntry),
           false,
           BindingMode.TwoWay
        );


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

        public ExtendedEntry() { }
    }
}
