/*
 * Builds a fixed list of vehicle states for display, one VehicleStates entry for each value of the
 * VehicleStatesTypes enum. The constructor fills the list once, and nothing in this class rebuilds
 * it. Each entry takes its text from localization keys made from the enum member's name. Its value
 * starts as CommonsSettings.EMPTY_VEHICLE_STATEVALUE.
 */
using System;
using System.Reactive;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Tracker
{
    public class TrackerVehicleTabViewModel : BaseReactiveViewModel
    {

        #region PRIVATE FIELD
        readonly ILocalizationService localizationService;
        System.Collections.ObjectModel.ObservableCollection<VehicleStates> vehicleStates;
        #endregion

        #region CONSTRUCTOR
        public TrackerVehicleTabViewModel() : this(CustomDependencyService.Instance)
        {
        }
        private System.Text.Encoding encoding = System.Text.Encoding.UTF8;
        public TrackerVehicleTabViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            localizationService = this.dependencyService.Get<ILocalizationService>();
            vehicleStates = new System.Collections.ObjectModel.ObservableCollection<VehicleStates>();
            InitializeVehicleStates();
        }
        #endregion

        #region PROPERIES
        /// <summary>
        /// Setting a new collection raises a property change, while items added to the existing one
        /// raise collection changes.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VehicleStates> VehicleStates
        {
            set => this.RaiseAndSetIfChanged(ref vehicleStates, value);
            get => vehicleStates;
        }
        #endregion

        #region PRIVATE METHODS
        private void InitializeVehicleStates()
        {
            // Every member of VehicleStatesTypes becomes one entry, so adding a member to the enum
            // adds a row here with no other change.
            var listVehicleStatesTypes = Enum.GetValues(typeof(VehicleStatesTypes));

            foreach (VehicleStatesTypes vehicleStatestType in listVehicleStatesTypes)
            {
                // For a member named X, the text lookups use "X_Description" and "X_Unit". TypeId
                // and Order both hold the member's numeric value, so the display order follows the
                // enum's numbering.
                var vehicleState = new VehicleStates
                {
                    TypeId = (int)vehicleStatestType,
                    Description = Localization.GetText(vehicleStatestType.ToString() + "_Description"),
                    Unit = Localization.GetText(vehicleStatestType.ToString() + "_Unit"),
                    Value = CommonsSettings.EMPTY_VEHICLE_STATEVALUE,
                    Order = (int)vehicleStatestType
                };

                vehicleStates.Add(vehicleState);
            }
        }
        #endregion
    }
}
