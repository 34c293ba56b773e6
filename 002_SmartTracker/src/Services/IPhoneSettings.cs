/*
 * Declares device queries for screen size, scale factor, iOS version, lock state and theme color.
 */
using Xamarin.Forms;

namespace SmartTracker.Services
{
    public interface IPhoneSettings
    {
        double GetWidth();
        double GetHeight();
        int ScaleFactorWP { get; }
        int iosVersion { get; }
        bool ScreenIsLocked { get; }
        Color GetThemeBaseColor();
    }
}
