/*
 * Reads values from a device's State, mirroring the alert extractors. Each scalar reading takes
 * the first Infos or Counters entry of the given type and throws ArgumentNullException when there
 * is none; here the battery level throws too, rather than falling back to 0. Digital inputs and
 * outputs are filtered to types up to InternalLights, with Undefined kept only for a positive
 * Index; a null Digital list yields null.
 */
using System;
using System.Linq;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models.Api;

namespace Tracker.Common.Extensions
{
	public static class DeviceDataExtensions
	{
		public static DeviceStatus ExtractDeviceStatus(this DeviceData device)
		{
			// Infos?. turns a null Infos list into the same ArgumentNullException as a missing
			// Status entry; the cast does no range check, so an unknown code passes through as an
			// unnamed DeviceStatus.
			var status = (DeviceStatus?)device.State.Infos?.FirstOrDefault(x => x.Type == InfoType.Status)?.Value;

			if (!status.HasValue)
			{
				throw new ArgumentNullException("Infos", $"Infos from Device not contains {InfoType.Status}");
			}
			else
			{
				return status.Value;
			}
		}

		public static double ExtractOdometer(this DeviceData device)
		{
			// Counters is read without ?., so a null Counters list throws NullReferenceException
			// instead of the ArgumentNullException below.
			var odometer = device.State.Counters.FirstOrDefault(x => x.Type == CounterType.Odometer)?.Value;
			if (!odometer.HasValue)
			{
				throw new ArgumentNullException("Counters", $"Counters from Device not contains {CounterType.Odometer}");
			}
			else
			{
				return odometer.Value;
			}
		}

		public static double ExtractHorometer(this DeviceData device)
		{
			var horometer = device.State.Counters.FirstOrDefault(x => x.Type == CounterType.Horometer)?.Value;
			if (!horometer.HasValue)
			{
				throw new ArgumentNullException("Counters", $"Counters from Device not contains {CounterType.Horometer}");
			}
			else
			{
				return horometer.Value;
			}
		}

		public static System.Collections.Generic.List<Digital> ExtractInputsDigital(this DeviceData device)
		{
			// Example: an entry with Type Undefined and Index 2 is kept; Undefined with Index 0,
			// or any type above InternalLights, is dropped.
			return device.State.Inputs.Digital
			    ?.Where(x => (x.Type != DigitalOutputType.Undefined && x.Type <= DigitalOutputType.InternalLights) || (x.Index > 0 && x.Type <= DigitalOutputType.InternalLights))?.ToList();
		}

		public static System.Collections.Generic.List<Digital> ExtractOuputsDigital(this DeviceData device)
		{
			return device.State.Outputs.Digital
				?.Where(x => (x.Type != DigitalOutputType.Undefined && x.Type <= DigitalOutputType.InternalLights) || (x.Index > 0 && x.Type <= DigitalOutputType.InternalLights))?.ToList();
		}

		public static double ExtractBatteryLevel(this DeviceData device)
		{
			// Infos is read without ?. here, so a null Infos list throws NullReferenceException;
			// only a list lacking a Battery entry reaches the ArgumentNullException.
			var batteryLevel = device.State.Infos.FirstOrDefault(x => x.Type == InfoType.Battery)?.Value;
			if (!batteryLevel.HasValue)
			{
				throw new ArgumentNullException("Infos", $"Infos from Device not contains {InfoType.Battery}");
			}
			else
			{
				return batteryLevel.Value;
			}
		}

		public static bool ExtractBatteryCharging(this DeviceData device)
		{
			var inCharge = device.State.Infos.FirstOrDefault(x => x.Type == InfoType.InCharge)?.Value;
			if (!inCharge.HasValue)
			{
				throw new ArgumentNullException("Infos", $"Infos from Device not contains {InfoType.InCharge}");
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
