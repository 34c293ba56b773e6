/*
 * Shows the tracker's event history as a list of TrackerEventData, newest first, read from the
 * cached "EventMessage" list in the persistence service. AppearingAsync loads the list once, then
 * subscribes to the service's DataChanged value so that each change reloads it. DissapearingAsync
 * disposes that subscription and clears it, so the next appearance subscribes again. Each load
 * clears the service's changed flag, drops Position messages, and replaces Events on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Enums;
using SmartTracker.Models;
using SmartTracker.Models.TrackerViews;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Tracker
{
    public class TrackerEventsTabViewModel : BaseReactiveViewModel
    {

        #region PRIVATE FIELD
        readonly ILocalizationService localizationService;
        readonly IPersistanceService persistanceService;
        /// <summary>
        /// Replaced as a whole on each reload rather than edited in place, so bindings see one
        /// property change per load.
        /// </summary>
        ObservableCollection<TrackerEventData> events;
        #endregion

        #region CONSTRUCTOR
        public TrackerEventsTabViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public TrackerEventsTabViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            localizationService = this.dependencyService.Get<ILocalizationService>();
            persistanceService = this.dependencyService.Get<IPersistanceService>();
            events = new ObservableCollection<TrackerEventData>();
        }
        #endregion

        #region PROPERIES
        public ObservableCollection<TrackerEventData> Events
        {
            set => this.RaiseAndSetIfChanged(ref events, value);
            get => events;
        }
        #endregion

        #region OVERRIDE METHODS
        public async override Task AppearingAsync()
        {
            await base.AppearingAsync();

            await GetEventFromCacheToListView();
            // The ?? keeps a second AppearingAsync, before any DissapearingAsync, from adding
            // another subscription on top of the live one.
            this.subscription = subscription ?? persistanceService.WhenAnyValue(x => x.DataChanged).Subscribe(async(x) => 
            {
                await GetEventFromCacheToListView();
            });
        }

        public async override Task DissapearingAsync()
        {
            await base.DissapearingAsync();
            subscription?.Dispose();
            subscription = null;
        }
        #endregion

        #region PRIVATE METHODS
        private async Task GetEventFromCacheToListView()
        {
            // A missing cache entry gives null, which becomes an empty list, so the view shows no
            // events instead of failing.
            var listEventMessage = await persistanceService.GetObjectAsync<List<EventMessage>>("EventMessage") ?? new List<EventMessage>();
            // The changed flag is cleared right after the read.
            persistanceService.ResetDataChanged();
            // Position messages are dropped. Each remaining message becomes one TrackerEventData
            // holding a single EventData.
            var listTrackerEventData = listEventMessage.Where(x => x.EventID != EventIdEnums.Position)
                                        .Distinct()
                                        .Select(e =>
                                        {
                                            var trackerEventData = new TrackerEventData
                                            {
                                                Created = e.Created,
                                                Events = new List<EventData>()
                                            };

                                            var eventData = new EventData
                                            {
                                                Name = e.EventID.ToString(),
                                                Type = (int)e.EventID,
                                                Value = e.EventValue
                                            };
                                            trackerEventData.Events.Add(eventData);

                                            return trackerEventData;
                                        })
                                        .OrderByDescending(x => x.Created)
                                        .ToList();

            // The reload can run from the subscription callback, which may be off the UI thread,
            // so the bound collection is swapped on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Events = new ObservableCollection<TrackerEventData>(listTrackerEventData);
            });
        }
        #endregion

    }
}
