namespace Tracker.Common.Enums.Api.Response
{
	// 002 imports this namespace but uses no type from it; a namespace needs one type to exist.
	public static class ResponseNamespace
	{
	}
}
