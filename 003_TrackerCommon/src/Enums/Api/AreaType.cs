/*
 * Area shapes numbered 1 to 3; the default value 0 has no name.
 */
namespace Tracker.Common.Enums.Api
{
	public enum AreaType
	{
		Rectangle = 1,
		Circle = 2,
		Polygon = 3
	}
}
