/*
 * Draws a trip segment as a vertical timeline. Setting Points sorts its events by creation time
 * and builds one row per event into a StackLayout placed in MainGrid. The two text properties copy
 * their start and end text into LblStartTime and LblEndTime. Each event row is a small grid made
 * by GetEventPoint and positioned with the SetRow/SetColumn extensions at the end of the file. The
 * stackPointEvents field is the only state kept between updates, so each rebuild can remove the
 * previous stack before adding the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tracker.Common.Models.Api.TripViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SmartTracker.Converters;

namespace SmartTracker.Views.Controls
{
    public partial class SegmentTripControl : ContentView
    {
        /// <summary>
        /// Defaults to null and binds two-way by default. Assigning a different list raises
        /// PointsPropertyChanged, which rebuilds the rows. Changing items inside the same list
        /// instance does not rebuild them, because the callback only fires when the stored value
        /// itself changes.
        /// </summary>
        public static readonly BindableProperty PointsProperty =
                                    BindableProperty.Create(nameof(Points),
                                                            typeof(IList<Event>),
                                                            typeof(SegmentTripControl),
                                                            null,
                                                            BindingMode.TwoWay, null, PointsPropertyChanged);

        /// <summary>
        /// Both text properties share one callback, so setting either one refreshes both labels.
        /// </summary>
        public static readonly BindableProperty StartSegmentTripTextProperty =
                                    BindableProperty.Create(nameof(StartSegmentTripText),
                                                            typeof(string),
                                                            typeof(SegmentTripControl),
                                                            null,
                                                            BindingMode.TwoWay, null, SegmentTripTextPropertyChanged);

        public static readonly BindableProperty EndSegmentTripTextProperty =
                                    BindableProperty.Create(nameof(EndSegmentTripText),
                                                            typeof(string),
                                                            typeof(SegmentTripControl),
                                                            null,
                                                            BindingMode.TwoWay, null, SegmentTripTextPropertyChanged);

        /// <summary>
        /// The event stack now shown in MainGrid, or null before the first Points change. It is
        /// kept so the next rebuild can remove it from the grid.
        /// </summary>
        StackLayout stackPointEvents;

        public SegmentTripControl()
        {
            InitializeComponent();

        }

        public IList<Event> Points
        {
            get { return (IList<Event>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public string StartSegmentTripText
        {
            get { return (string)GetValue(StartSegmentTripTextProperty); }
            set { SetValue(StartSegmentTripTextProperty, value); }
        }

        public string EndSegmentTripText
        {
            get { return (string)GetValue(EndSegmentTripTextProperty); }
            set { SetValue(EndSegmentTripTextProperty, value); }
        }

        static void PointsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var instance = bindable as SegmentTripControl;
            // Every change to Points builds a new stack of event rows in place of the last one.
            if (instance.stackPointEvents != null)
                instance.MainGrid.Children.Remove(instance.stackPointEvents);
            instance.stackPointEvents = new StackLayout();
            instance.stackPointEvents.Orientation = StackOrientation.Vertical;

            // When Points is null, the old stack has already been removed and the fresh empty one
            // is never added, so the grid shows no events.
            if (instance?.Points == null)
                return;

            // Sorts ascending by Created; events with equal times keep their list order because
            // OrderBy is stable.
            var orderPoins = instance.Points.OrderBy(x => x.Created)?.ToList() ?? new List<Event>();

            foreach (var point in orderPoins)
            {
                instance.stackPointEvents.Children.Add(instance.GetEventPoint(point));
            }
            // The bounds are left 0, right 3, top 1, bottom 2, with right and bottom exclusive.
            // The stack therefore fills row 1 across columns 0 through 2.
            instance.MainGrid.Children.Add(instance.stackPointEvents, 0, 3, 1, 2);

            // With fewer than two events, rows 0 and 2 are collapsed to zero height; more events
            // give them back their 28.
            if (instance.Points.Count() < 2)
            {
                instance.MainGrid.RowDefinitions[0].Height = 0;
                instance.MainGrid.RowDefinitions[2].Height = 0;
            }
            else
            {
                instance.MainGrid.RowDefinitions[0].Height = 28;
                instance.MainGrid.RowDefinitions[2].Height = 28;
            }

            // Queued on the main thread, so it runs after this callback returns. The first child
            // whose exact type is RoundedBoxView goes to the back, and the first child whose exact
            // type is StackLayout comes to the front.
            Device.BeginInvokeOnMainThread(() =>
            {
                instance.MainGrid.LowerChild(instance.MainGrid.Children.FirstOrDefault(x => x.GetType() == typeof(RoundedBoxView)));
                instance.MainGrid.RaiseChild(instance.MainGrid.Children.FirstOrDefault(x => x.GetType() == typeof(StackLayout)));
            });
        }

        static void SegmentTripTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var instance = bindable as SegmentTripControl;
            // Both labels are read from the current property values, not from newValue, so the
            // pair stays in step whichever property changed. A null text clears its label.
            instance.LblStartTime.Text = instance.StartSegmentTripText;
            instance.LblEndTime.Text = instance.EndSegmentTripText;
        }

        /// <summary>
        /// Builds one timeline row for an event: a single 28-high row with an 86-wide time column,
        /// a 30-wide marker column, an auto-sized icon column and a star column that takes the rest
        /// for the name. Margins add 7 above and below each row on top of the stack's spacing.
        /// Column 1 holds three overlapping views drawn in the order added: a 1-high separator, a
        /// line inset 8 per side, then a circle inset 10 that sits on top. A null or relative
        /// IconUrl makes the Uri constructor throw, which stops the whole rebuild.
        /// </summary>
        private Grid GetEventPoint(Event point)
        {
            return new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                    {
                new ColumnDefinition { Width = new GridLength(86, GridUnitType.Absolute) }, //Time
                new ColumnDefinition { Width = new GridLength(30, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } //EventName
                    },
                ColumnSpacing = 0,
                Margin = new Thickness(0, 7, 0, 7),

                RowDefinitions = new RowDefinitionCollection {
                    new RowDefinition { Height = new GridLength(28, GridUnitType.Absolute) },
                },
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Center,

                Children = {
                    new AdaptativeLabel {
                        // The time text comes from DateTimeToStringConverter, given the current UI
                        // culture's short time pattern as its parameter. The result is then turned
                        // into a string.
                        CorrectionSize = 0.9f,
                        HeightRequest = 13,
                        HorizontalTextAlignment = TextAlignment.Center,
                        LineBreakMode = LineBreakMode.NoWrap,
                        Margin = new Thickness(20, 6, 20, 6 ),
                        Text = new DateTimeToStringConverter().Convert(point.Created, typeof(string),
                        System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern,
                        System.Globalization.CultureInfo.CurrentUICulture).ToString(),
                        StyleClass = new List<string> { "AdaptativeLabelStandardLightStyle" },
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center,
                    }.SetRow(0).SetColumn(0),
                    new BoxView
                    {
                        Color = (Color)Application.Current.Resources["LabelStandardColorLight"],
                        HeightRequest = 1,
                        StyleClass= new List<string> { "SeparatorBoxViewStyle" },
                        VerticalOptions = LayoutOptions.Center,
                    }.SetRow(0).SetColumn(1),
                    new BoxView
                    {
                        Color = (Color)Application.Current.Resources["EventLineColor"],
                        Margin = new Thickness(8,0,8,0)
                    }.SetRow(0).SetColumn(1),
                    new CircleView
                    {
                        BackgroundColor = Color.Transparent,
                        CircleFillColor = (Color)Application.Current.Resources["EventPointColor"],
                        Margin = new Thickness(10,0,10,0)
                    }.SetRow(0).SetColumn(1),
                    new Image()
                    {
                        IsOpaque = false,
                        Margin = new Thickness(10, 0, 5, 0),
                        Source = ImageSource.FromUri(new Uri(point.IconUrl)),
                    }.SetRow(0).SetColumn(2),
                    new AdaptativeLabel {
                        CorrectionSize = 0.9f,
                        HeightRequest = 15,
                        HorizontalTextAlignment = TextAlignment.Start,
                        LineBreakMode = LineBreakMode.NoWrap,
                        Margin = new Thickness(10, 3, 10, 3 ),
                        StyleClass = new List<string> { "AdaptativeLabelStandardLightStyle" },
                        Text = point.Name,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center,
                    }.SetRow(0).SetColumn(3)
                }
            };
        }
    }

    /// <summary>
    /// Chainable helpers that set a view's Grid row or column and return that same view. This lets
    /// children be placed inline inside a collection initializer.
    /// </summary>
    public static class GridControlExtensions
    {
        public static T SetColumn<T>(this T view, int column) where T : View
        {
            // Only records the attached property. It takes effect once the view is among a Grid's
            // children.
            Grid.SetColumn(view, column);
            return view;
        }

        public static T SetRow<T>(this T view, int row) where T : View
        {
            Grid.SetRow(view, row);
            return view;
        }
    }
}
