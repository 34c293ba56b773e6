/*
 * Editor that opens with the chat keyboard and carries three bindable settings for line limit,
 * placeholder text and placeholder colour. The settings are stored through the BindableProperty
 * system, so XAML, styles and bindings can set them, and each property wrapper casts the stored
 * object back to its declared type.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class ChatEditor : Editor
    {
        public ChatEditor()
        {
            this.Keyboard = Keyboard.Chat;
        }

        /// <summary>
        /// Defaults to 3 lines. TwoWay means a binding also writes changes back to its source.
        /// </summary>
        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create(
            nameof(MaxLines),
            typeof(int),
            typeof(ChatEditor),
            3,
            BindingMode.TwoWay);

        public int MaxLines
        {
            get => (int)GetValue(MaxLinesProperty);
            set => SetValue(MaxLinesProperty, value);
        }

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(
            nameof(PlaceholderText),
            typeof(string),
            typeof(ChatEditor),
            string.Empty,
            BindingMode.TwoWay);

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        /// <summary>
        /// Light gray is used until a value is set or bound.
        /// </summary>
        public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(
            nameof(PlaceholderTextColor),
            typeof(Color),
            typeof(ChatEditor),
            Color.LightGray,
            BindingMode.TwoWay);

        public Color PlaceholderTextColor
        {
            get => (Color)GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }
    }
}
