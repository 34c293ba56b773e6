using SmartTracker.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// The clipboard: it holds the last text copied.
    /// </summary>
    public class ClipboardService : IClipboardService
    {
        public string Text { get; private set; }

        public void SetText(string text) => Text = text;
    }
}
