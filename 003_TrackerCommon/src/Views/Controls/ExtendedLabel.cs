/*
 * Extends Label with bindable underline, line-limit and ellipsize settings, each a thin
 * GetValue/SetValue wrapper over its static BindableProperty; the class itself does not interpret
 * any of them.
 */
using Xamarin.Forms;

namespace Tracker.Common.Views.Controls
{
    public class ExtendedLabel : Label
    {
        public static readonly BindableProperty UnderlineStyleProperty = BindableProperty.Create(
            propertyName: "UnderlineStyle",
            returnType: typeof(bool),
            declaringType: typeof(ExtendedLabel),
            defaultValue: false);


        /// <summary>
        /// Defaults to 0, and as a plain int any value, negatives included, is stored without
        /// checks.
        /// </summary>
        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create(
           propertyName: "MaxLines",
            returnType: typeof(int),
            declaringType: typeof(ExtendedLabel),
            defaultValue: 0);
        /// <summary>
        /// Typed as int rather than an enum, so any integer is accepted and stored unchecked; the
        /// default is 0.
        /// </summary>
        public static readonly BindableProperty EllipsizeModeProperty = BindableProperty.Create(
          propertyName: "EllipsizeMode",
            returnType: typeof(int),
            declaringType: typeof(ExtendedLabel),
            defaultValue: 0);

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
