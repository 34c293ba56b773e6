// Job: the Android renderers and effects run for their controls on the pages shown; rules: an element's change reaches the native view.
using System;
using System.Linq;
using System.Threading;
using Android;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using SmartTracker.Droid.Renderers;
using SmartTracker.Host;
using SmartTracker.Models;
using SmartTracker.Views.Cells;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Device = SmartTracker.Host.Device;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class RendererTests
    {
        static T On<T>(Func<T> func) => Device.OnMain(func);

        static Page Shown(string name) => AndroidDevice.ShownPages.First(p => p.GetType().Name == name);

        [Fact]
        public void MessageRowsAndTheMapAreDrawnByTheirRenderers()
        {
            TrackerTests.LogIn();
            Device.Tap("BtnNavigateToMessaging");
            Assert.True(Device.WaitFor("MessagingView", TimeSpan.FromSeconds(10)));
            Thread.Sleep(500);
            On(() =>
            {
                var list = Shown("MessagingView").FindByName<ChatListView>("ChatListView");
                Assert.IsType<ChatListViewRenderer>(Platform.GetRenderer(list));
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<MessageViewCell>().ToList();
                Assert.NotEmpty(cells);
                foreach (var cell in cells)
                {
                    var message = (Message)cell.BindingContext;
                    var row = Platform.GetCellView(cell);
                    var text = row.FindViewById<TextView>(SmartTracker.Droid.Resource.Id.message);
                    Assert.Equal(message.Value, text.Text);
                    // The cell's font size is in scaled pixels, so it grows with the screen's density.
                    Assert.Equal((float)cell.MessaggeFontSize * text.Resources.DisplayMetrics.Density, text.TextSize);
                    var bubble = (PorterDuffColorFilter)row.FindViewById<LinearLayout>(SmartTracker.Droid.Resource.Id.rowParent).Background.ColorFilter;
                    var side = message.Direction == 1 ? cell.BubbleClientSideColor : cell.BubbleServerSideColor;
                    Assert.Equal(side.ToAndroid().ToArgb(), bubble.Color.ToArgb());
                }
                return 0;
            });

            Device.Tap("trackerItem");
            Assert.True(Device.WaitFor("TrackerStatusTabView", TimeSpan.FromSeconds(10)));
            var map = On(() => Shown("TrackerStatusTabView").FindByName<MapWithPin>("MapWithPin"));
            var native = new MapReady();
            On(() =>
            {
                ((MapWithPinRenderer)Platform.GetRenderer(map)).Control.GetMapAsync(native);
                map.GpsData = new GpsData { Latitude = 40.5, Longitude = -3.25, Accuracy = 10 };
                return 0;
            });
            Assert.True(native.Ready.Wait(5000));
            On(() =>
            {
                Assert.Equal(40.5, map.VisibleRegion.Center.Latitude);
                var marker = native.Map.Shapes.OfType<Marker>().Single();
                Assert.Equal((40.5, -3.25), (marker.Position.Latitude, marker.Position.Longitude));
                Assert.Single(native.Map.Shapes.OfType<Circle>());
                // The user pans away: the accuracy circle stays on the vehicle.
                native.Map.Pan(new LatLng(41, -3));
                var circle = native.Map.Shapes.OfType<Circle>().Single();
                Assert.Equal((40.5, -3.25), (circle.Center.Latitude, circle.Center.Longitude));
                return 0;
            });
            Device.Tap("trackerItem");
        }

        sealed class MapReady : IOnMapReadyCallback
        {
            public readonly ManualResetEventSlim Ready = new ManualResetEventSlim();
            public GoogleMap Map;

            public void OnMapReady(GoogleMap googleMap)
            {
                Map = googleMap;
                Ready.Set();
            }
        }

        /// <summary>Shows the views on a page of their own over the app, runs the check, and closes the page.</summary>
        static void OnPage(View[] views, Action check)
        {
            var page = new ContentPage { Content = new StackLayout() };
            foreach (var view in views)
                ((StackLayout)page.Content).Children.Add(view);
            On(() => Application.Current.MainPage.Navigation.PushModalAsync(page));
            try
            {
                On(() => { check(); return 0; });
            }
            finally
            {
                On(() => Application.Current.MainPage.Navigation.PopModalAsync());
            }
        }

        [Fact]
        public void RoundedBoxCornerRadiusAndEntryBorderReachTheNativeViews()
        {
            var box = new RoundedBoxView { BackgroundColor = Xamarin.Forms.Color.Red, BorderThickness = 2 };
            var entry = new ExtendedEntry();
            OnPage(new View[] { box, entry }, () =>
            {
                var entryRenderer = (ExtendedEntryRenderer)Platform.GetRenderer(entry);
                Assert.Null(entryRenderer.Control.Background);
                // Typing keeps the border of an entry that has one.
                entry.Text = "typed";
                Assert.Null(entryRenderer.Control.Background);
                entry.HasBorder = false;
                Assert.Equal(0, ((ColorDrawable)entryRenderer.Control.Background).Color.A);

                box.CornerRadius = 10;
                var background = (GradientDrawable)((RoundedBoxViewRenderer)Platform.GetRenderer(box)).Background;
                Assert.Equal(37f, background.CornerRadius);
                Assert.Equal(6, background.StrokeWidth);
                Assert.Equal(Xamarin.Forms.Color.Red.ToAndroid().ToArgb(), background.FillColor);
            });
        }

        [Fact]
        public void TheTwoEffectsReachTheirNativeViews()
        {
            var label = new Label();
            label.Effects.Add(new SmartTracker.Effects.BlurTranslucentEffect { DROIDR = 1, DROIDA = 0.5 });
            var list = new Xamarin.Forms.ListView();
            list.Effects.Add(new SmartTracker.Effects.OverScrollModeEffect());
            OnPage(new View[] { label, list }, () =>
            {
                var color = ((ColorDrawable)Platform.GetRenderer(label).View.Background).Color;
                Assert.Equal((255, 0, 128), (color.R, color.G, color.A));
                Assert.Equal(Android.Views.OverScrollMode.Never, ((ListViewRenderer)Platform.GetRenderer(list)).Control.OverScrollMode);
            });
        }
    }
}
