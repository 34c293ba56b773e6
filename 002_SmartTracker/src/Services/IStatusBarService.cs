/*
 * Contract for hiding, showing and recoloring the status bar.
 */
namespace SmartTracker.Services
{
    public interface IStatusBarService
    {
        void HideStatusBar();
        void ShowStatusBar();
        void ChangeColor(string colorResource);
    }
}
