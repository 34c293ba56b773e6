/*
 * Static, settable startup values shared app-wide: a TypeInfoInit-tagged string and CurrentLine.
 */
using System.Collections.Generic;
using Tracker.Common.Enums.Configuration;

namespace Tracker.Common.Common
{
	public static class AppInitInfo
	{
		public static KeyValuePair<TypeInfoInit, string> Data { get; set; }

		public static string CurrentLine { get; set; }
	}
}
