using System;
using System.Linq;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models.Api;

namespace Tracker.Common.Extensions
{
	/// <summary>
	/// Same readers as for alerts, but applied to device records.
	/// </summary>
	public static class DeviceDataExtensions
	{
		/// <summary>
		/// A missing Status entry throws rather than returning DeviceStatus.Null.
		/// </summary>
		public static DeviceStatus ExtractDeviceStatus(this DeviceData device)
		{
			var i = device.State.Infos?.FirstOrDefault(x => x.Type == InfoType.Status)?.Value;
			var q = i.HasValue ? (DeviceStatus?)i.GetValueOrDefault() : null;

			if (!q.HasValue)
			{
				throw new ArgumentNullException("Infos", $"Infos from Device not contains {InfoType.Status}");
			}
			else
			{
				return q.Value;
			}
		}

		public static double ExtractOdometer(this DeviceData device)
		{
			var q = device.State.Counters.FirstOrDefault(x => x.Type == CounterType.Odometer)?.Value;
			if (!q.HasValue)
			{
				throw new ArgumentNullException("Counters", $"Counters from Device not contains {CounterType.Odometer}");
			}
			else
			{
				return q.Value;
			}
		}

		public static double ExtractHorometer(this DeviceData device)
		{
			var q = device.State.Counters.FirstOrDefault(x => x.Type == CounterType.Horometer)?.Value;
			if (!q.HasValue)
			{
				throw new ArgumentNullException("Counters", $"Counters from Device not contains {CounterType.Horometer}");
			}
			else
			{
				return q.Value;
			}
		}

		/// <summary>
		/// Keeps entries whose numeric Type is at most 10, and whose Type is non-zero or whose
		/// Index is positive.
		/// </summary>
		public static System.Collections.Generic.List<Digital> ExtractInputsDigital(this DeviceData device)
		{
			return device.State.Inputs.Digital
			    ?.Where(x => (x.Type != 0 && (int)x.Type <= 10) || (x.Index > 0 && (int)x.Type <= 10))?.ToList();
		}

		public static System.Collections.Generic.List<Digital> ExtractOuputsDigital(this DeviceData device)
		{
			return device.State.Outputs.Digital
				?.Where(x => (x.Type != 0 && (int)x.Type <= 10) || (x.Index > 0 && (int)x.Type <= 10))?.ToList();
		}

		/// <summary>
		/// Unlike the alert version, a missing Battery entry throws here.
		/// </summary>
		public static double ExtractBatteryLevel(this DeviceData device)
		{
			var q = device.State.Infos.FirstOrDefault(x => x.Type == InfoType.Battery)?.Value;
			if (!q.HasValue)
			{
				throw new ArgumentNullException("Infos", $"Infos from Device not contains {InfoType.Battery}");
			}
			else
			{
				return q.Value;
			}
		}

		/// <summary>
		/// Only a value of exactly 1 counts as charging.
		/// </summary>
		public static bool ExtractBatteryCharging(this DeviceData device)
		{
			var q = device.State.Infos.FirstOrDefault(x => x.Type == InfoType.InCharge)?.Value;
			if (!q.HasValue)
			{
				throw new ArgumentNullException("Infos", $"Infos from Device not contains {InfoType.InCharge}");
			}
			else
			{
				return q.Value == 1;
			}
		}
	}
}
