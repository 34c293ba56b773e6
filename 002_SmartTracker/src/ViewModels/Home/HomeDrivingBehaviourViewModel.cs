/*
 * Backs a home page that shows driving-behaviour data and the user's distance unit. On appearing
 * it reads the unit from settings and subscribes once to a persistence stream keyed
 * "HomeBehaviour", handing it a delegate that fetches the data from the web API. Each value the
 * stream emits is assigned to Data on the main thread. Disappearing disposes and clears that
 * subscription, so the next appearance subscribes afresh.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Reactive.Linq;

using Refit;
using ReactiveUI;
using Tracker.Common.Services;
using SmartTracker.Services;
using SmartTracker.Common;
using SmartTracker.Common.Formatters;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Enums.Units;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Models.Api.HomeViews;

namespace SmartTracker.ViewModels.Home
{
    public class HomeDrivingBehaviourViewModel : BaseReactiveViewModel
    {
        #region Private Properties

        private readonly ILocalizationService localizationService;
        private readonly IWebApiProvider webApiProvider;
        private readonly IPersistanceService persistanceService;

        private HomeDrivingBehaviourData data;
        private DistanceUnits distanceUnit;
        #endregion

        #region Public Properties
        
        public IObserver<int> CurrentPage;

        #endregion

        #region Constructors

        public HomeDrivingBehaviourViewModel() : this(CustomDependencyService.Instance) { }

        private Encoding encoding = Encoding.UTF8;

        public HomeDrivingBehaviourViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.localizationService = this.dependencyService.Get<ILocalizationService>();
            this.webApiProvider = this.dependencyService.Get<IWebApiProvider>();
            this.persistanceService = this.dependencyService.Get<IPersistanceService>();

			// Starts with an empty instance so bindings have a non-null object before the first
			// result arrives.
			this.data = new HomeDrivingBehaviourData();
        }

        ~HomeDrivingBehaviourViewModel()
        {
            // Blocks the finalizer thread until the asynchronous teardown completes.
            this.DissapearingAsync().Wait();
        }

        #endregion

        #region Property changed

        #region Data

        public HomeDrivingBehaviourData Data
        {
            get { return this.data; }
            set { this.RaiseAndSetIfChanged(ref this.data, value); }
        }

        public DistanceUnits DistanceUnit
        {
            get { return this.distanceUnit; }
            set { this.RaiseAndSetIfChanged(ref this.distanceUnit, value); }
        }

        #endregion

        #endregion

        #region Initialization

        public override async Task AppearingAsync()
        {
            try
            {
                await base.AppearingAsync();
                // The unit is taken from the settings on every appearance, so a changed setting
                // shows up the next time the page appears.
                this.DistanceUnit = CommonsSettings.USER_CONFIGURATION_PARAMS.Distance;
                // The ?? guard keeps a second appearance from adding another subscription while
                // one is still active. The fetch delegate yields null when the call result is
                // null.
                subscription = subscription ?? persistanceService
                    .LoadAndFetchAsync<HomeDrivingBehaviourData>("HomeBehaviour",
                        async () => (await ExecuteInternetBoundAsync(this.webApiProvider.ApiUser.GetHomeDrivingBehaviourData()))?.Content)
                    .ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => this.Data = x);
            }
            catch (Exception e)
            {
                // Setup failures are not rethrown; the user sees the localized not-connected text
                // instead.
                userWarningException.RegisterExceptionAndWarnUser(e.Message, e, localizationService.GetText("NotConnectedToServer"), "Ok");
            }
        }

        public override async Task DissapearingAsync()
        {
            try
            {
                await base.DissapearingAsync();
            }
            catch (Exception e)
            {
                // A failure in the base teardown is only logged, so the disposal below still runs.
                this.logService.Info(e.Message, e);
            }

            this.subscription?.Dispose();
            // Clearing the field lets the guard in AppearingAsync create a new subscription next
            // time.
            this.subscription = null;
        }
        #endregion
    }
}
