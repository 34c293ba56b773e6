/*
 * Declares a single call that returns the current culture as a string.
 */
namespace Tracker.Common.Services
{
    public interface ICultureService
    {
        string GetCurrent();
    }
}
