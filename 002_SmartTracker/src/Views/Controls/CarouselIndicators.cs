using System.Collections;
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    /// <summary>
    /// A row of dots, one per item of ItemsSource, with the dot at Position highlighted.
    /// </summary>
    public class CarouselIndicators : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselIndicators), null,
                propertyChanged: (b, o, n) => ((CarouselIndicators)b).CreateDots());

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselIndicators), 0,
                propertyChanged: (b, o, n) => ((CarouselIndicators)b).ColourDots());

        public CarouselIndicators()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.Center;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        private void CreateDots()
        {
            Children.Clear();
            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource)
                    Children.Add(new BoxView { WidthRequest = 8, HeightRequest = 8, CornerRadius = 4 });
            }
            ColourDots();
        }

        private void ColourDots()
        {
            for (int i = 0; i < Children.Count; i++)
                ((BoxView)Children[i]).Color = i == Position ? Color.White : Color.Gray;
        }
    }
}
