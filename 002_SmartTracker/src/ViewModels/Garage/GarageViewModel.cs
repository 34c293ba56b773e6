/*
 * Lists the user's garage vehicles and opens a detail page for a chosen one. On appearing,
 * VehicleList is reset to an empty collection. A subscription is then made to
 * persistanceService.LoadAndFetchAsync under the "GarageList" key, and its fetch delegate calls
 * the garage list endpoint. Each value received on the main thread replaces VehicleList with a new
 * collection. NavigateToDetailCommand pushes GarageCarDetailView and hands the chosen vehicle to
 * its GarageCarDetailViewModel. Disappearing disposes and clears the inherited subscription, so
 * the next appearing starts over.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Refit;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using SmartTracker.Views.Garage;
using Tracker.Common.Models.Api.GarageViews;
using Tracker.Common.Models.Api.HomeViews;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;

namespace SmartTracker.ViewModels.Garage
{
    public class GarageViewModel : BaseReactiveViewModel
    {
        #region Private
        readonly IWebApiProvider webApiProvider;
        readonly ILocalizationService localizationService;
        readonly IPersistanceService persistanceService;
        readonly IReactiveNavigationService reactiveNavigationService;

        ObservableCollection<VehicleData> vehicleList;

        /// <summary>
        /// Built in InitializeCommand and exposed through NavigateToDetailCommand.
        /// </summary>
        ReactiveCommand<VehicleData, Unit> navigateToDetailCommand;
        #endregion

        #region Constructor
        public GarageViewModel() : this(CustomDependencyService.Instance)
        {
        }
        public GarageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            webApiProvider = this.dependencyService.Get<IWebApiProvider>();
            reactiveNavigationService = this.dependencyService.Get<IReactiveNavigationService>();
            localizationService = this.dependencyService.Get<ILocalizationService>();
            persistanceService = this.dependencyService.Get<IPersistanceService>();
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Each load assigns a new collection rather than editing the old one, so the setter raises
        /// a change that bindings pick up.
        /// </summary>
        public ObservableCollection<VehicleData> VehicleList
        {
            get => vehicleList;
            set => this.RaiseAndSetIfChanged(ref vehicleList, value);
        }
        #endregion
        #region Commands
        public ReactiveCommand<VehicleData, Unit> NavigateToDetailCommand => navigateToDetailCommand;
        #endregion
        #region Overrides
        protected override void InitializeCommand()
        {
            base.InitializeCommand();

            // CreateFromTask takes the tapped VehicleData as the command parameter.
            navigateToDetailCommand = ReactiveCommand.CreateFromTask<VehicleData>(NavigateToDetailCommandExecuteAsync);
        }
        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
            // IsLoading is cleared at the end of this method whether or not setup threw, since the
            // catch does not rethrow.
            IsLoading = true;
            try
            {
                // The previous visit's vehicles are dropped before the new subscription delivers
                // anything.
                VehicleList = new ObservableCollection<VehicleData>(new List<VehicleData>());


                // The ?? reuses a live subscription; after DissapearingAsync the field is null, so
                // a new one is made here.
                subscription = subscription ?? persistanceService.LoadAndFetchAsync(
                                               "GarageList",
                                               async () =>
                                               {
                                                   return (await ExecuteInternetBoundAsync(webApiProvider.ApiUser.GetGarageList()))?.Content;
                                               })
                                              .ObserveOn(RxApp.MainThreadScheduler)
                                              .Subscribe((x) =>
                {
                    // A missing Content or Vehicles list gives an empty collection rather than
                    // null, so bindings always get a collection.
                    VehicleList = new ObservableCollection<VehicleData>(x?.Vehicles ?? new List<VehicleData>());
                });
            }
            catch (Exception ex)
            {
                // Setup errors are shown to the user with the localized NotConnectedToServer text.
                userWarningException.RegisterExceptionAndWarnUser(ex.Message, ex, this.localizationService.GetText("NotConnectedToServer"), "Ok");

            }
            IsLoading = false;
        }
        public override async Task DissapearingAsync()
        {
            try
            {
                // Failures in the base teardown are only logged, so the subscription below is
                // still disposed.
                await base.DissapearingAsync();
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
            }

            subscription?.Dispose();
            // Clearing the field after disposal lets AppearingAsync subscribe again.
            subscription = null;
        }
        #endregion
        #region Command Methods

        async Task NavigateToDetailCommandExecuteAsync(VehicleData vehicleSelected)
        {
            // A null parameter does nothing, so no detail page opens without a vehicle.
            if (vehicleSelected == null)
            {
                return;
            }

            // The initializer sets VehicleSelected, which GarageCarDetailViewModel.AppearingAsync
            // needs for its cache key and its request.
            await this.reactiveNavigationService.PushAsync<GarageCarDetailView, GarageCarDetailViewModel>((vm) =>
            {
                vm.VehicleSelected = vehicleSelected;
            });
        }
        #endregion
    }
}
