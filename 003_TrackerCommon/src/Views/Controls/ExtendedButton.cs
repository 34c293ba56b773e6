/*
 * Extends Button with a disabled text colour kept in a plain field rather than a bindable
 * property; its setter raises PropertyChanged on every assignment, even an unchanged one.
 */
using Xamarin.Forms;

namespace Tracker.Common.Views.Controls
{
    public class ExtendedButton : Button
    {
        Color disabledTextColor;

        public ExtendedButton() { }
        /// <summary>
        /// Because no BindableProperty backs it, it cannot be a binding or style-setter target.
        /// </summary>
        public Color DisabledTextColor
        {
            get
            {
                return disabledTextColor;
            }
            set
            {
                disabledTextColor = value;
                OnPropertyChanged("DisabledTextColor");
            }
        }

    }
}
