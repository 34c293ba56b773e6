using SmartTracker.ViewModels.Home;
using Xamarin.Forms;

namespace SmartTracker.TemplateSelectors {

    /// <summary>
    /// The carousel view on homeview will populate itself with items from Cells
    /// We need to select which item should be populate
    /// </summary>
    public class CarouselTemplateSelector : DataTemplateSelector {
        public DataTemplate DrivingBehaviourTemplate { get; set; }
        public DataTemplate GamificationTemplate { get; set; }
        public DataTemplate TrackerTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) {
            // Unmatched item types, including subclasses of the view models, fall back to the
            // driving behaviour template because the checks compare exact runtime types.
            var template = DrivingBehaviourTemplate; // default
            // Throws if item is null, since GetType is called before any check.
            if (item.GetType() == typeof(HomeDrivingBehaviourViewModel)) {
                template = DrivingBehaviourTemplate;
            }
            else if (item.GetType() == typeof(HomeGamificationViewModel)) {
                template = GamificationTemplate;
            }
            else if (item.GetType() == typeof(HomeTrackerViewModel)) {
                template = TrackerTemplate;
            }

            return template;
        }
    }
}
