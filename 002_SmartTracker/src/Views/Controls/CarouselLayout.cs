using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    /// <summary>
    /// Shows one item of ItemsSource at a time, each built from ItemTemplate (or its selector) as a
    /// direct child. A swipe moves Position, which raises PositionSelected, as does showing new items.
    /// </summary>
    public class CarouselLayout : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselLayout), null,
                propertyChanged: (b, o, n) => ((CarouselLayout)b).CreateItems());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselLayout), null,
                propertyChanged: (b, o, n) => ((CarouselLayout)b).CreateItems());

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselLayout), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CarouselLayout)b).OnPositionChanged());

        public event EventHandler<SelectedPositionChangedEventArgs> PositionSelected;

        public CarouselLayout()
        {
            AddSwipe(SwipeDirection.Left, 1);
            AddSwipe(SwipeDirection.Right, -1);
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        private void AddSwipe(SwipeDirection direction, int step)
        {
            var swipe = new SwipeGestureRecognizer { Direction = direction };
            swipe.Swiped += (s, e) =>
            {
                if (Position + step >= 0 && Position + step < Children.Count)
                    Position += step;
            };
            GestureRecognizers.Add(swipe);
        }

        private void CreateItems()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;

            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var view = (View)template.CreateContent();
                view.BindingContext = item;
                Children.Add(view);
            }

            if (Position >= Children.Count && Children.Count > 0)
                Position = 0;
            else if (Children.Count > 0)
                OnPositionChanged();
        }

        private void OnPositionChanged()
        {
            ShowPosition();
            PositionSelected?.Invoke(this, new SelectedPositionChangedEventArgs(Position));
        }

        private void ShowPosition()
        {
            foreach (var (view, index) in Children.Select((v, i) => (v, i)))
                view.IsVisible = index == Position;
        }
    }
}
