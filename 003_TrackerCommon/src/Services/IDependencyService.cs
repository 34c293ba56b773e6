/*
 * Declares a generic lookup that returns an instance of any reference type T.
 */
namespace Tracker.Common.Services
{
    public interface IDependencyService
    {
        T Get<T>() where T : class;
    }
}
