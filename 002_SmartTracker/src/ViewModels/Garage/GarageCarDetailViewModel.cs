/*
 * Shows one garage vehicle in detail. A caller first sets VehicleSelected. Each time the page
 * appears, the view model subscribes to persistanceService.LoadAndFetchAsync under a key built
 * from that vehicle's Id, and the fetch delegate calls the garage detail endpoint. Values that
 * arrive on the main thread replace VehicleSelected. Disappearing disposes and clears the
 * inherited subscription field, so the next appearing subscribes again.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Refit;
using SmartTracker.Enums;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Models.Api.GarageViews;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;

namespace SmartTracker.ViewModels.Garage
{
    public class GarageCarDetailViewModel : BaseReactiveViewModel
    {
        /// <summary>
        /// Fixed pair of sub-views, DataDetail then MapDetail, set once in the constructor and
        /// exposed read-only through GarageCarDetailViews.
        /// </summary>
        readonly GarageDetailViewEnum[] garageCarDetailViews;

        readonly ILocalizationService localizationService;
        readonly IPersistanceService persistanceService;

        readonly IWebApiProvider webApiProvider;

        VehicleData vehicleSelected;

        #region Constructor
        public GarageCarDetailViewModel() : this(CustomDependencyService.Instance)
        {

        }

        public GarageCarDetailViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            webApiProvider = this.dependencyService.Get<IWebApiProvider>();
            localizationService = this.dependencyService.Get<ILocalizationService>();
            persistanceService = this.dependencyService.Get<IPersistanceService>();
            garageCarDetailViews = new GarageDetailViewEnum[] { GarageDetailViewEnum.DataDetail, GarageDetailViewEnum.MapDetail };
        }
        #endregion
        #region Public Properties
        public VehicleData VehicleSelected
        {
            get
            {
                return vehicleSelected;
            }

            set
            {
                // RaiseAndSetIfChanged raises a change only when the new value is not equal to the
                // stored one, so assigning the same vehicle again raises nothing.
                this.RaiseAndSetIfChanged(ref vehicleSelected, value);
            }
        }

        public GarageDetailViewEnum[] GarageCarDetailViews
        {
            get
            {
                return garageCarDetailViews;
            }


        }
        #endregion
        #region Overrides

        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();

            try
            {
                // VehicleSelected must be set before this runs, because its Id builds both the key
                // and the request; for Id 42 the key is "GarageDetail42". The ?? keeps an existing
                // subscription, so appearing twice without disappearing does not subscribe twice.
                subscription = subscription ?? persistanceService.LoadAndFetchAsync($"GarageDetail{VehicleSelected.Id}",
                                                                                    async () =>
                                                                                    {
                                                                                        // Only the response Content is cached; a whole
                                                                                        // response does not serialize.
                                                                                        return (await ExecuteInternetBoundAsync(webApiProvider.ApiUser.GetGarageDetail(VehicleSelected.Id)))?.Content;
                                                                                    })
                                              .ObserveOn(RxApp.MainThreadScheduler)
                                              .Subscribe((x) =>
                                              {
                                                  // A null value keeps the vehicle already shown
                                                  // instead of clearing it.
                                                  VehicleSelected = x ?? VehicleSelected;
                });
            }
            catch (Exception ex)
            {
                // Errors thrown while the subscription is set up are shown to the user with the
                // localized NotConnectedToServer text.
                userWarningException.RegisterExceptionAndWarnUser(ex.Message, ex, this.localizationService.GetText("NotConnectedToServer"), "Ok");

            }
        }

        public override async Task DissapearingAsync()
        {
            // Failures in the base teardown are only logged, so the subscription below is still
            // disposed.
            try
            {
                await base.DissapearingAsync();
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
            }

            subscription?.Dispose();
            // Clearing the field after disposal lets the ?? in AppearingAsync create a new
            // subscription next time.
            subscription = null;
        }
        #endregion
    }
}
