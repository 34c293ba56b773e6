// Jobs: the Home page and its panels, the garage, the trips; rules: units, trend and rank display, the offline and error paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Refit;
using SmartTracker.Common;
using SmartTracker.Converters;
using SmartTracker.Helper;
using SmartTracker.Helpers.Translate;
using SmartTracker.Services;
using SmartTracker.ViewModels.Garage;
using SmartTracker.ViewModels.Home;
using SmartTracker.Views.Controls;
using SmartTracker.Views.Home;
using SmartTracker.Views.Trips;
using Tracker.Common.Enums.Units;
using Tracker.Common.Models.Api.GarageViews;
using Tracker.Common.Models.Api.HomeViews;
using Tracker.Common.Providers;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xunit;
using Device = SmartTracker.Host.Device;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class HomeGarageTripsTests
    {
        static Page Shown(string name) => AndroidDevice.ShownPages.Last(p => p.GetType().Name == name);

        /// <summary>The text of the named element on the screen, as the host shows it.</summary>
        static string Text(string name) => Device.Screen().Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith("  " + name + ": "))?.Substring(name.Length + 4);

        /// <summary>Waits until the named element shows the text (data arrives after the page).</summary>
        static void Shows(string name, string text)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (Text(name) != text && DateTime.UtcNow < end)
                Thread.Sleep(100);
            Assert.Equal(text, Text(name));
        }

        static void Open(string button, string page)
        {
            TrackerTests.LogIn();
            Assert.Null(Device.Tap(button));
            Assert.True(Device.WaitFor(page, TimeSpan.FromSeconds(10)));
        }

        /// <summary>A finger swiping the carousel to its next panel.</summary>
        static void SwipeLeft(string page, string carousel) => Device.OnMain(() =>
        {
            var view = Shown(page).FindByName<CarouselLayout>(carousel);
            view.GestureRecognizers.OfType<SwipeGestureRecognizer>().First(g => g.Direction == SwipeDirection.Left).SendSwiped(view, SwipeDirection.Left);
            return 0;
        });

        /// <summary>The gamification panel showing the view model, as when it becomes Home's current panel.</summary>
        static HomeGamificationView Bound(HomeGamificationViewModel vm)
        {
            var view = new HomeGamificationView { ViewModel = vm };
            typeof(HomeGamificationView).GetMethod("CreateViewModelBindings", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, null);
            return view;
        }

        [Fact]
        public void HomePanelsShowTheServersTotalsAndTheLastTripOpensItsDetail()
        {
            Open("BtnNavigateToHome", "HomeView");
            // Driver's trips: 101 (150 km, 2 h, 12 l, 3 events) and 102 (60 km, 1 h, 3.6 l, 1 event).
            Shows("LblDrivingPenaltyKm", "52.5");
            Assert.Equal(new[] { "80", "km" }, new[] { "CprYourScore", "LblDistanceUnit" }.Select(Text));

            SwipeLeft("HomeView", "CarouselView");
            Shows("LblPosition", "1");

            SwipeLeft("HomeView", "CarouselView");
            Shows("LblTripsValue", "2");
            Assert.Equal(new[] { "210", "km", "3", "h", "0.35", "15.6", "l", "4", "20 Mill Road, Green Valley" },
                new[] { "LblDistanceValue", "LblDistanceUnits", "LblTimeValue", "LblTimeUnits", "LblIdleValue", "LblConsumptionValue", "LblConsumptionUnits", "LblPenaltiesValue", "LblStartPOI" }.Select(Text));

            Assert.Null(Device.Tap("LblStartPOI"));
            Assert.True(Device.WaitFor("TripDetailView", TimeSpan.FromSeconds(10)));
            Shows("LblDistance", "60 km");
            Device.Back();
            Assert.True(Device.WaitFor("HomeView", TimeSpan.FromSeconds(10)));
            Shows("LblTripsValue", "2");
        }

        [Fact]
        public void HomeOpensOnItsFirstEnabledPanelWithThatPanelsData()
        {
            TrackerTests.LogIn();
            CommonsSettings.DrivingBehaviourModeEnabled = false;
            try
            {
                Open("BtnNavigateToHome", "HomeView");
                Shows("LblPosition", "1");
            }
            finally
            {
                CommonsSettings.DrivingBehaviourModeEnabled = true;
            }
        }

        [Fact]
        public void GarageListsTheVehiclesAndOpensOnesDetail()
        {
            Open("BtnNavigateToGarage", "GarageView");
            Shows("LstVehicle 1", "https://www.portal.example/images/car.png | City car");
            Assert.Equal("https://www.portal.example/images/van.png | Delivery van", Text("LstVehicle 0"));

            Assert.Null(Device.Tap("LstVehicle", 1));
            Assert.True(Device.WaitFor("GarageCarDetailView", TimeSpan.FromSeconds(10)));
            Shows("LblModelCar", "City car");
            Assert.Equal("City car", Text("CarouselDataView"));
            SwipeLeft("GarageCarDetailView", "CarouselDataView");
            Assert.True(Device.OnMain(() => Shown("GarageCarDetailView").FindByName<CarouselLayout>("CarouselDataView").Children[1].IsVisible));
            Device.Back();
        }

        [Fact]
        public void TripsListNewestFirstAndATripsDetailShowsItsFiguresAndSegments()
        {
            Open("BtnNavigateToTrips", "TripsView");
            Shows("LstTrips 0", "https://www.portal.example/images/trip102.png | 07:30 | 20 Mill Road, Green Valley | 08:30 | 1 Harbour Street, Port Town");
            Assert.StartsWith("https://www.portal.example/images/trip101.png | 08:00", Text("LstTrips 1"));

            Assert.Null(Device.Tap("LstTrips", 1));
            Assert.True(Device.WaitFor("TripDetailView", TimeSpan.FromSeconds(10)));
            Shows("LblDistance", "150 km");
            Assert.Equal(new[] { "2", "12 l", "0.08 l/km" }, new[] { "LblDuration", "LblConsumption", "LblConsumptionPerDistance" }.Select(Text));
            Assert.Equal("08:40 | https://www.portal.example/images/overspeed.png | Overspeed", Text("StepList 0"));
            Assert.Equal("09:30 | https://www.portal.example/images/braking.png | HarshBraking | 09:50 | https://www.portal.example/images/idle.png | Idle", Text("StepList 1"));
            Device.Back();
        }

        [Fact]
        public void UnitsAreShownByTheirShortNames()
        {
            Assert.Equal(new[] { "km", "mi", "l", "gal" }, new[]
            {
                TranslateUnit.Instance.Translate(DistanceUnits.Km), TranslateUnit.Instance.Translate(DistanceUnits.Miles),
                TranslateUnit.Instance.Translate(ConsupmtionUnits.Liters), TranslateUnit.Instance.Translate(ConsupmtionUnits.Gallon)
            });
        }

        [Fact]
        public void RankShowsAsIsAndTrendAsItsSizeWithAnArrowForItsSign()
        {
            var shown = Device.OnMain(() =>
            {
                var vm = new HomeGamificationViewModel(new FakeServices());
                var view = Bound(vm);
                vm.Data = new HomeGamificationData { GlobalRank = 3, GlobalTrend = -2, OverspeedRank = 5, OverspeedTrend = 4, IdleTrend = 0 };
                return new object[]
                {
                    view.FindByName<Label>("LblPosition").Text, view.FindByName<Label>("LblPositionTrend").Text, view.FindByName<Image>("ImgTrendDown").IsVisible,
                    view.FindByName<Image>("ImgTrendUp").IsVisible, view.FindByName<Label>("LblOverSpeedPosition").Text, view.FindByName<Label>("LblOverSpeedTrend").Text,
                    ((FileImageSource)view.FindByName<Image>("ImgOverSpeedTrend").Source).File, ((FileImageSource)view.FindByName<Image>("ImgIdleTrend").Source).File
                };
            });

            Assert.Equal(new object[] { "3", "2", true, false, "5", "4", "IconoTriangleUpWhite.png", "IconoTriangleDownWhite.png" }, shown);

            // A trend that turns positive shows the up arrow alone.
            Assert.Equal((true, false), Device.OnMain(() =>
            {
                var vm = new HomeGamificationViewModel(new FakeServices());
                var view = Bound(vm);
                vm.Data = new HomeGamificationData { GlobalTrend = -2 };
                vm.Data = new HomeGamificationData { GlobalTrend = 1 };
                return (view.FindByName<Image>("ImgTrendUp").IsVisible, view.FindByName<Image>("ImgTrendDown").IsVisible);
            }));
        }

        [Fact]
        public async Task OfflineThePanelKeepsShowingItsCachedDataAndTheUserIsWarned()
        {
            var persistance = new PersistanceService(new PersistanceProvider());
            await persistance.SaveAsync("HomeGamification", new HomeGamificationData { GlobalRank = 7 });
            var warned = new List<string>();
            var services = new FakeServices();
            services.Map[typeof(IPersistanceService)] = persistance;
            services.Map[typeof(IUserWarningExceptionService)] = Fake.Of<IUserWarningExceptionService>((m, a) => { warned.Add(m.Name + ": " + a[2]); return null; });
            services.Map[typeof(IWebApiProvider)] = Fake.Of<IWebApiProvider>((m, a) => m.Name == "get_ApiUser" ? Fake.Of<IApiUserMethods>() : null);
            var panel = new HomeGamificationViewModel(services);
            var view = Device.OnMain(() => Bound(panel));

            await panel.AppearingAsync();
            await Task.Delay(300);

            Assert.Equal("7", Device.OnMain(() => view.FindByName<Label>("LblPosition").Text));
            Assert.Equal(new[] { "RegisterExceptionAndWarnUserAsync: " + Localization.GetText("NotInternetConnection") }, warned);

            // The tracker panel keeps its trip too, so its detail has one to open.
            var tracker = new HomeTrackerViewModel(services);
            await tracker.AppearingAsync();
            await Task.Delay(300);
            Assert.NotNull(tracker.Data?.LastTrip);
        }

        [Fact]
        public async Task VehicleWhoseDetailCannotBeLoadedStaysAsListed()
        {
            var listed = new VehicleData { Id = 9090, Name = "Listed van" };
            var services = new FakeServices();
            services.Map[typeof(IPersistanceService)] = new PersistanceService(new PersistanceProvider());
            services.Map[typeof(INetworkConnectionChecker)] = Fake.Of<INetworkConnectionChecker>((m, a) => m.Name == "get_IsConnected" ? true : null);
            services.Map[typeof(IWebApiProvider)] = Fake.Of<IWebApiProvider>((m, a) => m.Name == "get_ApiUser"
                ? Fake.Of<IApiUserMethods>((n, b) => Task.FromException<ApiResponse<VehicleData>>(new HttpRequestException("no route to the server"))) : null);
            var detail = new GarageCarDetailViewModel(services) { VehicleSelected = listed };

            await detail.AppearingAsync();
            await Task.Delay(300);

            Assert.Same(listed, detail.VehicleSelected);
        }

        [Fact]
        public void TripFiguresAreWrittenWithTheirUnitsAndEventTimesWithTheGivenPattern()
        {
            var converter = new StringWithUnitConverter();
            Assert.Equal(new[] { "12.35 km", "3.6 l", "0.08 l/km", "7" }, new[] { (12.345, (object)CommonEnums.Units.Km), (3.6, CommonEnums.Units.Consume), (0.08, CommonEnums.Units.ConsumeKilometer), (7.0, null) }
                .Select(x => (string)converter.Convert(x.Item1, typeof(string), x.Item2, CultureInfo.InvariantCulture)));
            Assert.Equal("09:05", new DateTimeToStringConverter().Convert(new DateTime(2025, 1, 28, 9, 5, 0), typeof(string), "HH:mm", CultureInfo.InvariantCulture));
            Assert.Equal(string.Empty, new DateTimeToStringConverter().Convert(null, typeof(string), "HH:mm", CultureInfo.InvariantCulture));
            // A trip not loaded yet has no map address: no image rather than a failure.
            Assert.Null(Device.OnMain(() => typeof(TripDetailView).GetMethod("ImageFromUrlConverter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new TripDetailView(), new object[] { "" })));
        }
    }
}
