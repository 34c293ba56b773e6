/*
 * Shows one trip and its segments. Trip is set from outside, for example by TripsViewModel when it
 * navigates here. AppearingAsync then loads and fetches the detail for that trip's Id through the
 * persistence service, under a key per trip. Each result the observable delivers on the main
 * thread replaces Trip and rebuilds StepTrips. DissapearingAsync disposes the subscription and
 * nulls it, so the next appearance starts a fresh load.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Models.Api.TripViews;

namespace SmartTracker.ViewModels.Trips
{
    public class TripDetailViewModel : BaseReactiveViewModel
    {

        #region PRIVATE FIELDS
        readonly IWebApiProvider webApiProvider;
        readonly ILocalizationService localizationService;
        readonly IPersistanceService persistanceService;
        TripData trip;
        ObservableCollection<TripSegment> tripSegments;
        #endregion

        #region CONSTRUCTOR
        public TripDetailViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public TripDetailViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            webApiProvider = this.dependencyService.Get<IWebApiProvider>();
            localizationService = this.dependencyService.Get<ILocalizationService>();
            persistanceService = this.dependencyService.Get<IPersistanceService>();
            // The trip field is still null when this runs, so the view model always starts with an
            // empty TripData and an empty segment list until Trip is assigned.
            this.trip = trip ?? new TripData() { Segments = new System.Collections.Generic.List<TripSegment>() };
            this.tripSegments = new ObservableCollection<TripSegment>(trip.Segments ?? new System.Collections.Generic.List<TripSegment>());
        }
        #endregion

        #region PROPERTIES

        public TripData Trip
        {
            set => this.RaiseAndSetIfChanged(ref trip, value);
            get => trip;
        }

        /// <summary>
        /// Replaced as a whole each time Trip is refreshed, so it always mirrors Trip.Segments, or
        /// is empty when Trip or its segments are null.
        /// </summary>
        public ObservableCollection<TripSegment> StepTrips
        {
            set => this.RaiseAndSetIfChanged(ref tripSegments, value);
            get => tripSegments;
        }

        #endregion

        #region OVERRIDED METHODS
        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
            IsLoading = true;
            try
            {
                // The cache key carries the trip Id, so a trip with Id 42 is stored under
                // "TripDetail42" and trips do not overwrite each other. The ?? stops a repeated
                // appearance from stacking a second subscription.
                subscription = subscription ?? persistanceService.LoadAndFetchAsync($"TripDetail{trip.Id}", async () =>
                {
                    var response = await ExecuteInternetBoundAsync(webApiProvider.ApiUser.GetTripDetail(trip.Id));
                    // A null response gives null content, which the subscriber treats as "keep the
                    // current trip".
                    return response?.Content;
                })
                 .ObserveOn(RxApp.MainThreadScheduler)
                 .Subscribe(x =>
                 {
                     // A null result leaves the trip passed in by the caller in place, so the
                     // header still shows something when the fetch yields nothing.
                     Trip = x ?? Trip;
                     StepTrips = new ObservableCollection<TripSegment>(Trip?.Segments ?? new System.Collections.Generic.List<TripSegment>());
                 });
            }
            catch (Exception ex)
            {
                userWarningException.RegisterExceptionAndWarnUser(ex.Message, ex, localizationService.GetText("NotConnectedToServer"), "Ok");
            }
            // IsLoading is cleared once the subscription is set up, which can come before any trip
            // data arrives.
            IsLoading = false;
        }

        public override async Task DissapearingAsync()
        {
            try
            {
                await base.DissapearingAsync();
            }
            catch(Exception ex)
            {
                logService.Info(ex.Message, ex);
            }
            // Runs even when the base disappearing step throws, since that exception is only
            // logged, so the subscription is always released.
            subscription?.Dispose();
            subscription = null;
        }
        #endregion
    }
}
