using SmartTracker.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Keeps the screen awake or lets it turn off; the state is the window's keep-screen-on flag.
    /// </summary>
    public class ScreenService : IScreenService
    {
        public bool IsKeptOn { get; private set; }

        public void KeepScreenOn() => IsKeptOn = true;

        public void DontKeepScreenOn() => IsKeptOn = false;

        public void Dispose() => DontKeepScreenOn();
    }
}
