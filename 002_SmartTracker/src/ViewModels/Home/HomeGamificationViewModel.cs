/*
 * Loads the gamification summary for the home screen. On appearing it subscribes once to
 * persistanceService.LoadAndFetchAsync under the "HomeGamification" key, with the gamification
 * endpoint as the fetch delegate. Each received value is written to Data on the main thread.
 * Disappearing disposes and clears the inherited subscription.
 */
using System.Threading.Tasks;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Enums.Api.Response;
using Tracker.Common.Enums.Units;
using Tracker.Common.Models.Api.HomeViews;
using Tracker.Common.Providers.WebApi;
using SmartTracker.Services;
using Tracker.Common.Services;
using System.Text;
using System;
using ReactiveUI;
using System.Reactive.Linq;

namespace SmartTracker.ViewModels.Home
{
    public class HomeGamificationViewModel : BaseReactiveViewModel
    {
        readonly Encoding encoding = Encoding.UTF8;

        readonly ILocalizationService localizationService;
        readonly IWebApiProvider webApiProvider;
        readonly IPersistanceService persistanceService;

        /// <summary>
        /// Starts as an empty HomeGamificationData, so bindings have an object before any load.
        /// </summary>
        HomeGamificationData data;

        public HomeGamificationViewModel() : this(CustomDependencyService.Instance)
        {
        }
        public HomeGamificationViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            localizationService = this.dependencyService.Get<ILocalizationService>();
            webApiProvider = this.dependencyService.Get<IWebApiProvider>();
            persistanceService = this.dependencyService.Get<IPersistanceService>();

            data = new HomeGamificationData();
        }
        /// <summary>
        /// On finalization it starts the same teardown as disappearing without awaiting it.
        /// </summary>
        ~HomeGamificationViewModel()
        {
            DissapearingAsync().ConfigureAwait(false);
        }

        public HomeGamificationData Data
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


        public override async Task AppearingAsync()
        {
            try
            {
                // The base call is inside the try, so its failures are also reported to the user.
                await base.AppearingAsync();

                subscription = subscription ?? persistanceService.LoadAndFetchAsync(
                                               "HomeGamification",
                                               async () =>
                                               {
                                                   return (await ExecuteInternetBoundAsync(webApiProvider.ApiUser.GetGamificationData()))?.Content;
                                               })
                                              .ObserveOn(RxApp.MainThreadScheduler)
                                              .Subscribe((x) =>
                {
                    // There is no null check here, so a null value replaces Data with null.
                    Data = x;
                });
            }
            catch (Exception ex)
            {
                userWarningException.RegisterExceptionAndWarnUser(ex.Message, ex, this.localizationService.GetText("NotConnectedToServer"), "Ok");

            }

        }

        public override async Task DissapearingAsync()
        {
            try
            {
                // Failures in the base teardown are only logged, so the subscription is still
                // disposed and cleared.
                await base.DissapearingAsync();
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
            }

            subscription?.Dispose();
            subscription = null;
        }

    }
}
