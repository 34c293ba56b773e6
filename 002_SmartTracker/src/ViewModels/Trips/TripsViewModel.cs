/*
 * Lists the user's trips and opens a trip's detail page when one is chosen. AppearingAsync
 * subscribes once to a load and fetch of the "TripList" cache entry through the persistence
 * service. Each result delivered on the main thread replaces TripList. NavigateToDetailCommand
 * pushes TripDetailView and hands the chosen TripData to the new TripDetailViewModel through its
 * Trip property. DissapearingAsync disposes the subscription and nulls it, so returning to the
 * page starts a new load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using SmartTracker.Views.Trips;
using Tracker.Common.Models.Api.TripViews;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Trips
{
    public class TripsViewModel : BaseReactiveViewModel
    {

        #region PRIVATE FIELDS
        readonly IReactiveNavigationService reactiveNavigationService;
        readonly IWebApiProvider webApiProvider;
        readonly ILocalizationService localizationService;
        readonly IPersistanceService persistanceService;
        ReactiveCommand<TripData, Unit> navigateToDetailCommand;
        ObservableCollection<TripData> tripList;
        #endregion

        #region CONSTRUCTOR
        public TripsViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public TripsViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            webApiProvider = this.dependencyService.Get<IWebApiProvider>();
            reactiveNavigationService = this.dependencyService.Get<IReactiveNavigationService>();
            localizationService = this.dependencyService.Get<ILocalizationService>();
            persistanceService = this.dependencyService.Get<IPersistanceService>();
            tripList = new ObservableCollection<TripData>();
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Returns null until InitializeCommand has created the command.
        /// </summary>
        public ReactiveCommand<TripData, Unit> NavigateToDetailCommand =>
            navigateToDetailCommand;

        public ObservableCollection<TripData> TripList
        {
            get => tripList;
            set => this.RaiseAndSetIfChanged(ref tripList, value);
        }

        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// The command is created here, in the override called through the base class, and not in
        /// the constructor.
        /// </summary>
        protected override void InitializeCommand()
        {
            base.InitializeCommand();

            navigateToDetailCommand = ReactiveCommand.CreateFromTask<TripData>(NavigateToDetailCommandExecuteAsync);
        }

        /// <summary>
        /// A null selection, such as a cleared list selection, does nothing instead of opening an
        /// empty detail page.
        /// </summary>
        private async Task NavigateToDetailCommandExecuteAsync(TripData tripSelected)
        {
            if(tripSelected == null)
            {
                return;
            }

            // The initializer sets Trip on the new detail view model. Its AppearingAsync then
            // builds its cache key from that trip's Id.
            await reactiveNavigationService.PushAsync<TripDetailView, TripDetailViewModel>((vm) => 
            {
                vm.Trip = tripSelected;
            });
        }

        #endregion

        #region OVERRIDED METHODS
        public override async Task AppearingAsync()
        {
           await base.AppearingAsync();
           try
           {
                // The fetch delegate returns only the Trips list. Any null along response, Content
                // or Trips yields null, which the subscriber turns into an empty list.
                subscription = subscription ?? persistanceService.LoadAndFetchAsync("TripList", async () =>
                {
                    var response = await ExecuteInternetBoundAsync(webApiProvider.ApiUser.GetTripList());
                    return response?.Content?.Trips;
                })
                 .ObserveOn(RxApp.MainThreadScheduler)
                 .Subscribe(x =>
                 {
                     // Each emission builds a new collection, so the bound list is replaced in one
                     // property change rather than updated item by item.
                     TripList = new ObservableCollection<TripData>(x ?? new List<TripData>());
                 });
            }
            catch (Exception ex)
            {
                // The user sees the localized "NotConnectedToServer" text with an "Ok" button, and
                // the exception is registered.
                userWarningException.RegisterExceptionAndWarnUser(ex.Message, ex, localizationService.GetText("NotConnectedToServer"), "Ok");
            }
        }
        
        public override async Task DissapearingAsync()
        {
            try
            {
                // An exception from the base disappearing step is logged and not rethrown, so the
                // disposal below still runs.
                await base.DissapearingAsync();
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
            }

            subscription?.Dispose();
            subscription = null;
        }
        #endregion
    }
}
