using System.Collections.Generic;
using Tracker.Common.Enums.Api;

namespace Tracker.Common.Models.Api
{
	/// <summary>
	/// Feature flags, tracker buttons and tabs that the server sets for this device.
	/// </summary>
	public class ConfigDeviceModel
	{
		public bool TrackerPersonalModeEnabled { get; set; }
		public bool TrackerDriverModeEnabled { get; set; }
		public bool DrivingBehaviourModeEnabled { get; set; }
		public bool GamificationModeEnabled { get; set; }
		public bool MessagingModeEnabled { get; set; }
		public bool DebugModeEnabled { get; set; }
		public List<TrackerStatusButtons> Buttons { get; set; }
		public List<TrackerViewTab> TabsToTackerView { get; set; }

		/// <summary>
		/// Used when the server gives no config: driver tracking only, which leads to the login.
		/// Null lists let the app take its default buttons and tabs.
		/// </summary>
		public static ConfigDeviceModel CreateDefault()
		{
			return new ConfigDeviceModel { TrackerDriverModeEnabled = true };
		}
	}
}
