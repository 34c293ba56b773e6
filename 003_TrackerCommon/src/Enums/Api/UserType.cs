/*
 * User roles numbered 1 to 4; zero, the default value, has no name.
 */
namespace Tracker.Common.Enums.Api
{
	public enum UserType
	{
		SuperAdmin = 1,
		Administrator = 2,
		User = 3,
		Visitor = 4
	}
}
