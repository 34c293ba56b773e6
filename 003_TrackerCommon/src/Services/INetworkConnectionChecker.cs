/*
 * Declares a settable connectivity flag and a Check call that returns a bool.
 */
namespace Tracker.Common.Services
{
    public interface INetworkConnectionChecker
    {
        bool IsConnected { get; set; }
        bool Check();
    }
}
