/*
 * Refit interface posting any object, serialized as a JSON body, to the root path.
 */
using System.Threading.Tasks;
using Refit;
using Tracker.Common.Models.Api;

namespace Tracker.Common.Providers.WebApi
{
	/// <summary>
	/// Api app methods.
	/// </summary>
	public interface IApiDeviceEventsMethods
	{
		[Post("/")]
		Task SendMessage<T>([Body(BodySerializationMethod.Json)] T item);
	}
}
