/*
 * Pulls single readings out of an alert's State. Each scalar extractor takes the first Infos or
 * Counters entry of the wanted type and returns its Value, throwing ArgumentNullException when
 * there is none; the battery level is the exception and falls back to 0. The two digital
 * extractors filter Inputs or Outputs to types up to InternalLights, keeping Undefined only when
 * the Index is positive, and give null when the Digital list is null.
 */
using System;
using System.Linq;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models.Api;

namespace Tracker.Common.Extensions
{
	public static class AlertDataExtensions
	{
		public static AlertStatus ExtractAlertStatus(this AlertData alert)
		{
			// Infos?. sends a null Infos list into the same ArgumentNullException as a missing
			// Status entry; the enum cast checks no range, so a Value of 9 yields an unnamed
			// AlertStatus.
			var status = (AlertStatus?)alert.State.Infos?.FirstOrDefault(x => x.Type == InfoType.Status)?.Value;

			if (!status.HasValue)
			{
				throw new ArgumentNullException("Infos", $"Infos from alert not contains {InfoType.Status}");
			}
			else
			{
				return status.Value;
			}
		}

		public static double ExtractOdometer(this AlertData alert)
		{
			// Counters is read without ?., so a null Counters list throws NullReferenceException
			// rather than the ArgumentNullException below.
			var odometer = alert.State.Counters.FirstOrDefault(x => x.Type == CounterType.Odometer)?.Value;
			if (!odometer.HasValue)
			{
				throw new ArgumentNullException("Counters", $"Counters from alert not contains {CounterType.Odometer}");
			}
			else
			{
				return odometer.Value;
			}
		}

		public static double ExtractHorometer(this AlertData alert)
		{
			var horometer = alert.State.Counters.FirstOrDefault(x => x.Type == CounterType.Horometer)?.Value;
			if (!horometer.HasValue)
			{
				throw new ArgumentNullException("Counters", $"Counters from alert not contains {CounterType.Horometer}");
			}
			else
			{
				return horometer.Value;
			}
		}

		public static System.Collections.Generic.List<Digital> ExtractInputsDigital(this AlertData alert)
		{
			// Example: an entry with Type Undefined and Index 2 is kept; Undefined with Index 0,
			// or any type above InternalLights, is dropped.
			return alert.State.Inputs.Digital
				?.Where(x => (x.Type != DigitalOutputType.Undefined && x.Type <= DigitalOutputType.InternalLights) || (x.Index > 0 && x.Type <= DigitalOutputType.InternalLights))?.ToList();
		}

		public static System.Collections.Generic.List<Digital> ExtractOuputsDigital(this AlertData alert)
		{
			return alert.State.Outputs.Digital
				?.Where(x => (x.Type != DigitalOutputType.Undefined && x.Type <= DigitalOutputType.InternalLights) || (x.Index > 0 && x.Type <= DigitalOutputType.InternalLights))?.ToList();
		}


		public static double ExtractBatteryLevel(this AlertData alert)
		{
			var batteryLevel = alert.State.Infos.FirstOrDefault(x => x.Type == InfoType.Battery)?.Value;
			if (!batteryLevel.HasValue)
			{
			    // A missing Battery entry reads as 0, so callers cannot tell it apart from a real
			    // zero reading.
			    return 0;
			}
			else
			{
				return batteryLevel.Value;
			}
		}

		public static bool ExtractBatteryCharging(this AlertData alert)
		{
			var inCharge = alert.State.Infos.FirstOrDefault(x => x.Type == InfoType.InCharge)?.Value;
			if (!inCharge.HasValue)
			{
				throw new ArgumentNullException("Infos", $"Infos from alert not contains {InfoType.InCharge}");
			}
			else
			{
				// Only a value of exactly 1 counts as charging; any other number, such as 0 or 2,
				// gives false.
				return inCharge.Value == 1;
			}
		}
	}
}
