/*
 * Maps a digital output to a command. A positive Index takes precedence over the type: 1 gives
 * Output1, 2 gives Output2 and any higher index Undefined, whatever digitalOutput is. With Index 0
 * or less, only BlockEngine and DoorLock map to commands.
 */
using Tracker.Common.Models.Api;

namespace Tracker.Common.Enums.Api
{
	public static class DigitalOutputTpeExtension
	{
		public static CommandType ToCommandType(this DigitalOutputType digitalOutput, Digital digital)
		{
			if (digital.Index > 0)
			{
				if (digital.Index == 1)
					return CommandType.Output1;

				if (digital.Index == 2)
					return CommandType.Output2;

				return CommandType.Undefined;
			}

			switch (digitalOutput)
			{
				case DigitalOutputType.BlockEngine:
					return CommandType.OutputImmobilizer;
				case DigitalOutputType.DoorLock:
					return CommandType.OutputLock;
				default:
					return CommandType.Undefined;
			}
		}
	}
}
