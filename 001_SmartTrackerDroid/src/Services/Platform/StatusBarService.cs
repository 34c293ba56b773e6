using SmartTracker.Services;
using Xamarin.Forms;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// The status bar's state: shown or hidden, and its colour, taken from an Application resource.
    /// </summary>
    public class StatusBarService : IStatusBarService
    {
        public bool IsVisible { get; private set; } = true;

        public Color Color { get; private set; }

        public void HideStatusBar() => IsVisible = false;

        public void ShowStatusBar() => IsVisible = true;

        public void ChangeColor(string colorResource)
        {
            if (Application.Current.Resources.TryGetValue(colorResource, out var color))
            {
                Color = (Color)color;
            }
        }
    }
}
