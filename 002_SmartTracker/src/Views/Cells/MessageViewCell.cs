/*
 * A Xamarin.Forms list cell holding bindable colors and font sizes for a message bubble and its
 * date text. Each property wraps a static BindableProperty through SetValue and GetValue, so
 * bindings, styles or code can supply values. The constructor overwrites all four colors with
 * application resources, so those keys must be loaded before any cell is built. The cell sets no
 * View, so these values only show once something reads them.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Cells
{
	public class MessageViewCell : ViewCell
	{
        /// <summary>
        /// The defaults given to BindableProperty.Create hold only until the constructor runs.
        /// TwoWay mode sends values set on the cell back to a bound source.
        /// </summary>
        public static readonly BindableProperty MessaggeTextColorProperty =
            BindableProperty.Create("MessaggeTextColor", typeof(Color), typeof(MessageViewCell), Color.LightGray, BindingMode.TwoWay);

        public static readonly BindableProperty DateTextColorProperty =
            BindableProperty.Create("DateTextColor", typeof(Color), typeof(MessageViewCell), Color.Gray, BindingMode.TwoWay);

        public static readonly BindableProperty BubbleServerSideColorProperty =
            BindableProperty.Create("BubbleServerSideColor", typeof(Color), typeof(MessageViewCell), Color.LightGray, BindingMode.TwoWay);

        public static readonly BindableProperty BubbleClientSideColorProperty =
            BindableProperty.Create("BubbleClientSideColor", typeof(Color), typeof(MessageViewCell), Color.Gray, BindingMode.TwoWay);

        /// <summary>
        /// Both font sizes default to 0 and the constructor leaves them there, so a setter, style
        /// or binding must supply a size.
        /// </summary>
        public static readonly BindableProperty MessaggeFontSizeProperty = 
            BindableProperty.Create("MessaggeFontSize", typeof(double), typeof(MessageViewCell), 0d, BindingMode.TwoWay);

        public static readonly BindableProperty DateFontSizeProperty =
            BindableProperty.Create("DateFontSize", typeof(double), typeof(MessageViewCell), 0d, BindingMode.TwoWay);

        public Color MessaggeTextColor
        {
            set { SetValue(MessaggeTextColorProperty, value); }
            get { return (Color)GetValue(MessaggeTextColorProperty); }
        }

        public Color DateTextColor
        {
            set { SetValue(DateTextColorProperty, value); }
            get { return (Color)GetValue(DateTextColorProperty); }
        }

        public Color BubbleServerSideColor
        {
            set { SetValue(BubbleServerSideColorProperty, value); }
            get { return (Color)GetValue(BubbleServerSideColorProperty); }
        }

        public Color BubbleClientSideColor
        {
            set { SetValue(BubbleClientSideColorProperty, value); }
            get { return (Color)GetValue(BubbleClientSideColorProperty); }
        }

        public double MessaggeFontSize
        {
            set { SetValue(MessaggeFontSizeProperty, value); }
            get { return (double)GetValue(MessaggeFontSizeProperty); }
        }

        public double DateFontSize
        {
            set { SetValue(DateFontSizeProperty, value); }
            get { return (double)GetValue(DateFontSizeProperty); }
        }

        public MessageViewCell ()
		{
            // The resource indexer throws if a key is missing, and the cast fails if the entry is
            // not a Color.
            BubbleServerSideColor = (Color)Application.Current.Resources["BubbleServerSideColor"];
            BubbleClientSideColor = (Color)Application.Current.Resources["BubbleClientSideColor"];
            MessaggeTextColor = (Color)Application.Current.Resources["MessaggeTextColor"];
            DateTextColor = (Color)Application.Current.Resources["DateTextColor"];
        }
}
}
