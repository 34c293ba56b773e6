/*
 * Builds a square tile for one vehicle reading, with a large value and its unit on the top row and
 * an upper-cased description below. All content is built once in InitializeControl from the
 * VehicleStates passed to the second constructor, and that item also becomes the binding context.
 * The parameterless constructor only sets spacing and fill options and leaves the grid empty.
 * Label colours come from style classes chosen by the item's ValueStatus.
 */
using System;
using System.Collections.Generic;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models;
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class VehicleStateControl : Grid
    {
        /// <summary>
        /// Holds the item passed to InitializeControl, which is also set as the binding context.
        /// </summary>
        private VehicleStates item;

        public VehicleStateControl()
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            RowSpacing = 0;
            ColumnSpacing = 0;
        }


        public VehicleStateControl(VehicleStates item, double itemWidth, Color fillColor)
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            RowSpacing = 0;
            ColumnSpacing = 0;

            InitializeControl(item, itemWidth, fillColor);
        }

        private void InitializeControl(VehicleStates item, double itemWidth, Color fillColor)
        {
            this.item = item;
            this.BindingContext = item;
            // Width and height both equal itemWidth, so the tile is square.
            this.HeightRequest = itemWidth;
            this.WidthRequest = itemWidth;
            this.BackgroundColor = fillColor;

            RowDefinition valueRow = new RowDefinition();
            RowDefinition descriptionRow = new RowDefinition();

            // The top row has a fixed height: for example, itemWidth 100 gives 100/2+14 = 64
            // units, which leaves 36 for the description row's star height.
            valueRow.Height = ((itemWidth / 2) + 14);
            descriptionRow.Height = GridLength.Star;

            this.RowDefinitions.Add(valueRow);
            this.RowDefinitions.Add(descriptionRow);

            StackLayout slValue = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 6,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the value row is pushed down by 20 units; other platforms use no margin.
                slValue.Margin = new Thickness(0, 20, 0, 0);
            }
            else
            {
                slValue.Margin = new Thickness(0, 0, 0, 0);
            }

            Label lblValue = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
            };

            lblValue.FontSize = 37.0;
            lblValue.FontAttributes = FontAttributes.Bold;

            // A reading of "0" or the empty-value setting is marked OnLimit, the status that maps
            // to the neutral dark style below.
            if (this.item.Value == "0" || this.item.Value == CommonsSettings.EMPTY_VEHICLE_STATEVALUE)
            {
                this.item.ValueStatus = VehicleValueStatusEnum.OnLimit;
            }

            // Value is bound one way against the item, so the label refreshes if the item raises
            // change notifications, while the unit text below is copied once and stays fixed.
            lblValue.SetBinding(Label.TextProperty, "Value", BindingMode.OneWay);

            Label lblUnit = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = this.item.Unit
            };

            lblUnit.FontSize = 13.0;

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The unit sits 5 units above the bottom on iOS and 6 units elsewhere.
                lblUnit.Margin = new Thickness(0, 0, 0, 5);
            }
            else
            {
                lblUnit.Margin = new Thickness(0, 0, 0, 6);
            }

            // The value and unit labels share one style class per status; any other ValueStatus
            // value leaves both without a style class.
            switch (item.ValueStatus)
            {
                case VehicleValueStatusEnum.UnderLimit:

                    lblValue.StyleClass = new List<string>() { "LabelTrackerUnderLimitStyle" };
                    lblUnit.StyleClass = new List<string>() { "LabelTrackerUnderLimitStyle" };

                    break;

                case VehicleValueStatusEnum.OnLimit:

                    lblValue.StyleClass = new List<string>() { "LabelTrackerStandardDarkStyle" };
                    lblUnit.StyleClass = new List<string>() { "LabelTrackerStandardDarkStyle" };

                    break;

                case VehicleValueStatusEnum.OverLimit:

                    lblValue.StyleClass = new List<string>() { "LabelTrackerOverLimitStyle" };
                    lblUnit.StyleClass = new List<string>() { "LabelTrackerOverLimitStyle" };

                    break;

            }

            slValue.Children.Add(lblValue);
            slValue.Children.Add(lblUnit);
            Grid.SetRow(slValue, 0);

            this.Children.Add(slValue);

            Label lblKey = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = this.item.Description.ToUpperInvariant()
            };

            lblKey.StyleClass = new List<string>() { "LabelTrackerStandardLightStyle" };
            lblKey.FontSize = 14.0;

            Grid.SetRow(lblKey, 1);
            this.Children.Add(lblKey);

            // Forces a layout pass now that the children of both rows have been added.
            this.UpdateChildrenLayout();
        }

    }
}
