/*
 * Backs the home tracker card. On appearing it sets the distance, time and consumption unit labels
 * through TranslateUnit. It then subscribes once to persistanceService.LoadAndFetchAsync under the
 * "HomeTracker" key, and the fetch delegate calls the tracker data endpoint. Non-null values are
 * written to Data on the main thread. NavigateToDetailCommand opens TripDetailView with the last
 * trip from Data. Disappearing disposes and clears the inherited subscription, so the next
 * appearing subscribes again.
 */
using System;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using ReactiveUI;
using System.Reactive;
using SmartTracker.Common;
using SmartTracker.Helpers.Translate;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using SmartTracker.ViewModels.Trips;
using SmartTracker.Views.Trips;
using Tracker.Common.Enums.Api.Response;
using Tracker.Common.Enums.Units;
using Tracker.Common.Models.Api.HomeViews;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;

namespace SmartTracker.ViewModels.Home
{
    public class HomeTrackerViewModel : BaseReactiveViewModel
    {
        readonly Encoding encoding = Encoding.UTF8;

        readonly IReactiveNavigationService reactiveNavigationService;
        readonly ILocalizationService localizationService;
        readonly IWebApiProvider webApiProvider;
        readonly IPersistanceService persistanceService;

        /// <summary>
        /// Set in InitializeCommand; the command takes no parameter.
        /// </summary>
        ReactiveCommand<Unit, Unit> navigateToDetailCommand;

        HomeTrackerData data;
        string distanceUnits;
        string timeUnits;
        string consumptionUnits;

        #region Constructor
        public HomeTrackerViewModel() : this(CustomDependencyService.Instance)
        {
        }
        public HomeTrackerViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            localizationService = this.dependencyService.Get<ILocalizationService>();
            reactiveNavigationService = this.dependencyService.Get<IReactiveNavigationService>();
            webApiProvider = this.dependencyService.Get<IWebApiProvider>();
            persistanceService = this.dependencyService.Get<IPersistanceService>();
            // LastTrip starts as an empty TripData, so the detail command has a trip to pass
            // before any data loads.
            data = new HomeTrackerData
            {
                LastTrip = new global::Tracker.Common.Models.Api.TripViews.TripData()
            };
        }
        /// <summary>
        /// On finalization it starts the same teardown as disappearing without awaiting it.
        /// </summary>
        ~HomeTrackerViewModel()
        {
            DissapearingAsync().ConfigureAwait(false);
        }
        #endregion

        #region Commands

        public ReactiveCommand<Unit, Unit> NavigateToDetailCommand => navigateToDetailCommand;

        #endregion

        #region Public Properties
        public HomeTrackerData Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
                // PropertyChanged is raised on every assignment, even when the same instance is
                // assigned again.
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The unit labels are recomputed on each appearing, so a change to the user configuration
        /// shows the next time the page appears.
        /// </summary>
        public string DistanceUnits
        {
            get => distanceUnits;
            set => this.RaiseAndSetIfChanged(ref distanceUnits, value);
        }

        public string TimeUnits
        {
            get => timeUnits;
            set => this.RaiseAndSetIfChanged(ref timeUnits, value);
        }

        public string ConsumptionUnits
        {
            get => consumptionUnits;
            set => this.RaiseAndSetIfChanged(ref consumptionUnits, value);
        }
        #endregion

        #region Overrides

        public override async Task AppearingAsync()
        {
        // The base call sits outside the try, so its exceptions reach the caller rather than the
        // user warning.
        await base.AppearingAsync();

            try
            {

            // Falls back to kilometres and litres when no user configuration parameters are loaded.
            DistanceUnits = TranslateUnit.Instance.Translate(CommonsSettings.USER_CONFIGURATION_PARAMS?.Distance??global::Tracker.Common.Enums.Units.DistanceUnits.Kilometers);
            // Time is always labelled in hours; no configuration setting is read for it.
            TimeUnits = TranslateUnit.Instance.Translate("Hours");
            ConsumptionUnits = TranslateUnit.Instance.Translate(CommonsSettings.USER_CONFIGURATION_PARAMS?.Consumption ?? ConsupmtionUnits.Liters);

                // The ?? keeps a live subscription; DissapearingAsync clears the field, so a later
                // appearing subscribes again.
                subscription = subscription ?? persistanceService.LoadAndFetchAsync(
                                               "HomeTracker",
                                               async () =>
                                               {
                                                   // Only the response Content is stored and cached. A
                                                   // missing response gives null, which keeps the data shown.
                                                   return (await ExecuteInternetBoundAsync(webApiProvider.ApiUser.GetTrackerData()))?.Content;
                                               })
                                              .Where(x => x != null)
                                              .ObserveOn(RxApp.MainThreadScheduler)
                                              .Subscribe((x) =>
                {
                    Data = x;
                });
            }
            catch (Exception ex)
            {
                // Failures while computing the unit labels or setting up the subscription land
                // here and show the localized NotConnectedToServer warning.
                userWarningException.RegisterExceptionAndWarnUser(ex.Message, ex, this.localizationService.GetText("NotConnectedToServer"), "Ok");

            }
        }

    public override async Task DissapearingAsync()
        {
            try
            {
                // Failures in the base teardown are only logged, so the subscription is still
                // disposed.
                await base.DissapearingAsync();
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
            }

            subscription?.Dispose();
            subscription = null;
        }
        protected override void InitializeCommand()
        {
            base.InitializeCommand();

            // CreateFromTask without a type argument gives a command that takes no parameter.
            navigateToDetailCommand = ReactiveCommand.CreateFromTask(NavigateToDetailCommandExecuteAsync);
        }

        #endregion

        #region Command Methods
        async Task NavigateToDetailCommandExecuteAsync()
        {
            await this.reactiveNavigationService.PushAsync<TripDetailView, TripDetailViewModel>((vm) =>
            {
                // The data field is read when the command runs, so the trip passed is the LastTrip
                // of the most recent Data.
                vm.Trip = data.LastTrip;
            });
        }
        #endregion
    }
}
