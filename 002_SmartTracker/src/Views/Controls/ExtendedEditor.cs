/*
 * Editor subclass that adds a bindable IsReadOnly flag, false by default; nothing in this class
 * reads the flag, so it only holds the value.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class ExtendedEditor : Editor
    {
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(
            nameof(IsReadOnly),
            typeof(bool),
            typeof(ExtendedEditor),
            false,
            BindingMode.OneWay
        );

        /// <summary>
        /// The cast to bool cannot meet null, because the property's default value is false.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public ExtendedEditor() { }
    }
}
