using System;
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    /// <summary>
    /// A banner that shows Text (for a few seconds after it is cleared), coloured as an error when NotificationError is set.
    /// </summary>
    public class NotificationControl : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(NotificationControl), null, propertyChanged: OnNotificationChanged);

        public static readonly BindableProperty NotificationErrorProperty =
            BindableProperty.Create(nameof(NotificationError), typeof(bool), typeof(NotificationControl), false, propertyChanged: OnNotificationChanged);

        private readonly Label label = new Label { TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(10) };

        public NotificationControl()
        {
            Content = label;
            IsVisible = false;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool NotificationError
        {
            get { return (bool)GetValue(NotificationErrorProperty); }
            set { SetValue(NotificationErrorProperty, value); }
        }

        private static void OnNotificationChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (NotificationControl)bindable;
            if (!string.IsNullOrEmpty(control.Text))
            {
                control.label.Text = control.Text;
                control.IsVisible = true;
            }
            else
            {
                // Callers clear the text right after setting it, so the banner stays a few seconds.
                Device.StartTimer(TimeSpan.FromSeconds(3), () => { control.IsVisible = !string.IsNullOrEmpty(control.Text); return false; });
            }
            control.BackgroundColor = control.NotificationError ? Color.FromHex("#D32F2F") : Color.FromHex("#388E3C");
        }
    }
}
