using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    /// <summary>
    /// A circular progress gauge: Value (0..100) drawn in ForeColor over BackColor, with Text in its centre.
    /// </summary>
    public class CircleProgress : ContentView
    {
        public static readonly BindableProperty BackColorProperty =
            BindableProperty.Create(nameof(BackColor), typeof(Color), typeof(CircleProgress), Color.Default);

        public static readonly BindableProperty ForeColorProperty =
            BindableProperty.Create(nameof(ForeColor), typeof(Color), typeof(CircleProgress), Color.Default,
                propertyChanged: (b, o, n) => ((CircleProgress)b).label.TextColor = (Color)n);

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(CircleProgress), 0d);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CircleProgress), null,
                propertyChanged: (b, o, n) => ((CircleProgress)b).label.Text = (string)n);

        private readonly Label label = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

        public CircleProgress()
        {
            Content = label;
        }

        public Color BackColor
        {
            get { return (Color)GetValue(BackColorProperty); }
            set { SetValue(BackColorProperty, value); }
        }

        public Color ForeColor
        {
            get { return (Color)GetValue(ForeColorProperty); }
            set { SetValue(ForeColorProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
