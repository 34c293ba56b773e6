namespace SmartTracker.Services
{
    /// <summary>
    /// The platform's clipboard.
    /// </summary>
    public interface IClipboardService
    {
        void SetText(string text);
    }
}
