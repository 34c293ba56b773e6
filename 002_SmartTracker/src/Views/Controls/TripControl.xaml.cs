/*
 * Shows one trip. The constructor sets a placeholder TripData as the binding context.
 * OnBindingContextChanged copies an accepted context into Trip and into the start and end labels.
 * Setting TapCommand attaches a tap recognizer to the layout grid, and on Android also to the map
 * image.
 */
using System;
using SmartTracker.ViewModels;
using Tracker.Common.Models.Api.TripViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;

namespace SmartTracker.Views.Controls
{
    public partial class TripControl : ContentView
    {

        public static readonly BindableProperty TripProperty = BindableProperty.Create("Trip", typeof(TripData), typeof(TripControl), null, BindingMode.TwoWay);
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(TripControl), null, BindingMode.TwoWay, null, TapCommandPropertyChanged);

        public TripControl()
        {
            InitializeComponent();
            // The placeholder uses empty strings rather than null, so it passes the null check in
            // OnBindingContextChanged and the labels start out empty.
            BindingContext = new TripData { EndPointDate = DateTimeOffset.Now, EndPointName = string.Empty, Id = 0, MapImageUrl = string.Empty, StartPointName = string.Empty, MapKmlUrl = string.Empty, Segments = new System.Collections.Generic.List<TripSegment>(), StartPointDate = DateTimeOffset.Now, TripConsumption = 0, TripConsumptionPerKilometer = 0, TripDistance = 0, TripTime = 0 };
        }

        public TripData Trip
        {
            get => (TripData)GetValue(TripProperty);
            set => SetValue(TripProperty, value);
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            TripData tripItem = BindingContext as TripData;

            // A context that is not a TripData, or that lacks a start name, end name or map image
            // URL, is ignored, and Trip and both labels keep their earlier values.
            if (tripItem?.StartPointName == null || tripItem?.EndPointName == null || tripItem?.MapImageUrl == null)
                return;

            // Trip binds two-way by default, so this value can flow back to whatever is bound to
            // the control's Trip property.
            Trip = tripItem;

            LblStartPOI.Text = tripItem.StartPointName;
            LblEndPOI.Text = tripItem.EndPointName;
        }

        static void TapCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as TripControl;
            var uiControl = control.GridTripControl;
            // Each change of TapCommand replaces the earlier recognizer, so one tap runs only the
            // command set last.
            var tgr = new TapGestureRecognizer { Command = (ICommand)newValue };
            uiControl.GestureRecognizers.Clear();
            uiControl.GestureRecognizers.Add(tgr);

            // Only on Android does the map image get the recognizer as well; on other platforms
            // only the grid holds it.
            if (Device.RuntimePlatform == Device.Android)
            {
                control.ImgMap.GestureRecognizers.Clear();
                control.ImgMap.GestureRecognizers.Add(tgr);
            }

        }
    }
}
