/*
 * Orientations numbered 0 to 2, Undefined being the zero default.
 */
namespace Tracker.Common.Enums
{
	public enum DeviceOrientations
	{
		Undefined = 0,
		Landscape = 1,
		Portrait = 2
	}
}
