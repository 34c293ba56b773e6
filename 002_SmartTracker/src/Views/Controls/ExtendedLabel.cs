/*
 * Label subclass that adds three OneWay bindable properties: an underline flag and two integers,
 * MaxLines and EllipsizeMode. They default to false, 0 and 0. The class only stores these values
 * and has no code that applies them to the label's text or layout.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class ExtendedLabel : Label
    {
        public ExtendedLabel() { }

        /// <summary>
        /// Defaults to false, so UnderlineStyle reads false unless it is set.
        /// </summary>
        public static readonly BindableProperty UnderlineStyleProperty
            = BindableProperty.Create(nameof(UnderlineStyle),
                                      typeof(bool),
                                      typeof(ExtendedLabel),
                                      false,
                                      BindingMode.OneWay);

        /// <summary>
        /// Defaults to 0; this class gives 0 or negative values no special meaning and performs no
        /// range check.
        /// </summary>
        public static readonly BindableProperty MaxLinesProperty
            = BindableProperty.Create(nameof(MaxLines),
                                      typeof(int),
                                      typeof(ExtendedLabel),
                                      0,
                                      BindingMode.OneWay);

        /// <summary>
        /// Typed as a plain int rather than an enum, so any integer is accepted; the default is 0.
        /// </summary>
        public static readonly BindableProperty EllipsizeModeProperty
            = BindableProperty.Create(nameof(EllipsizeMode),
                                      typeof(int),
                                      typeof(ExtendedLabel),
                                      0,
                                      BindingMode.OneWay);

        public bool UnderlineStyle
        {
            get { return (bool)GetValue(UnderlineStyleProperty); }
            set { SetValue(UnderlineStyleProperty, value); }
        }

        public int MaxLines
        {
            get { return (int)GetValue(MaxLinesProperty); }
            set { SetValue(MaxLinesProperty, value); }
        }

        public int EllipsizeMode
        {
            get { return (int)GetValue(EllipsizeModeProperty); }
            set { SetValue(EllipsizeModeProperty, value); }
        }
    }
}
