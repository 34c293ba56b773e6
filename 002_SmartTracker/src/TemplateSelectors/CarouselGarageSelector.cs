/*
 * Picks the carousel page template from the key of each item, which must be a KeyValuePair of
 * GarageDetailViewEnum and VehicleData. MapDetail gets the map template, and every other key,
 * including DataDetail, gets the data template.
 */
using SmartTracker.Enums;
using Tracker.Common.Models.Api.GarageViews;
using Xamarin.Forms;
using System.Collections.Generic;

namespace SmartTracker.TemplateSelectors
{
    public class CarouselGarageSelector : DataTemplateSelector
    {
        public DataTemplate GarageCarDataDetailTemplate { get; set; }
        public DataTemplate GarageCarMapDetailTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var template = GarageCarDataDetailTemplate;            

            // The unboxing cast throws for null or for any other item type.
            KeyValuePair<GarageDetailViewEnum, VehicleData> data = (KeyValuePair<GarageDetailViewEnum, VehicleData>)item;
            switch (data.Key)
            {
                case GarageDetailViewEnum.DataDetail :
                    template = GarageCarDataDetailTemplate;
                    break;

                case GarageDetailViewEnum.MapDetail:
                    template = GarageCarMapDetailTemplate;
                    break;
            }
            return template;
        }
    }
}
