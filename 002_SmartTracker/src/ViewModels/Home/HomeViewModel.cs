/*
 * Rebuilds the list of home page view models each time the home page appears, with one page for
 * each mode enabled in CommonsSettings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Services;
using ReactiveUI;
using SmartTracker.Common;

namespace SmartTracker.ViewModels.Home
{
    public class HomeViewModel : BaseReactiveViewModel
    {
        #region Constructor
        public HomeViewModel() : this(CustomDependencyService.Instance)
        {
        }

        List<BaseReactiveViewModel> homePages = new List<BaseReactiveViewModel>();

        public HomeViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
        }

        public override Task AppearingAsync()
        {
            if (HomePages != null)
            {
                // The field holds this same list, so clearing it empties the list before it is
                // refilled.
                HomePages.Clear();

            }

            // The order is fixed as driving behaviour, gamification, tracker; each page is a new
            // view model that resolves its own services.
            if (CommonsSettings.DrivingBehaviourModeEnabled)
            {
                homePages.Add(new HomeDrivingBehaviourViewModel());
            }
            if (CommonsSettings.GamificationModeEnabled)
            {
                homePages.Add(new HomeGamificationViewModel());
            }
            if (CommonsSettings.TrackerDriverModeEnabled)
            {
                homePages.Add(new HomeTrackerViewModel());
            }
                // Assigning a copy gives a new reference, so RaiseAndSetIfChanged raises a change
                // and bindings pick up the rebuilt pages.
                HomePages = new List<BaseReactiveViewModel>(homePages);

            return base.AppearingAsync();
        }
        #endregion
        #region Public
        public List<BaseReactiveViewModel> HomePages
        {
            get { return homePages; }
            set { this.RaiseAndSetIfChanged(ref homePages, value); }
        }
        #endregion

    }
}
