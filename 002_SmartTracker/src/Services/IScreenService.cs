using System;

namespace SmartTracker.Services
{
    /// <summary>
    /// Screen service.
    /// </summary>
    public interface IScreenService : IDisposable
    {
        /// <summary>
        /// Keeps the screen on.
        /// </summary>
        void KeepScreenOn();

        /// <summary>
        /// Allow screen turn off.
        /// </summary>
        void DontKeepScreenOn();
    }
}
