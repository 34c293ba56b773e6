using SmartTracker.Enums;
using SmartTracker.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Runs the action of a push command: a position request sends the PositionRequest event with
    /// the current position; any other value is only logged.
    /// </summary>
    public class PushCommandService : IPushCommandService
    {
        public void CheckAndLaunchPushCommand(PushCommandTypeEnums pushCommandType)
        {
            if (pushCommandType == PushCommandTypeEnums.PositionRequest)
            {
                _ = App.SendEventAsync(EventIdEnums.PositionRequest);
                return;
            }
            App.LogService?.Info($"Push command {pushCommandType} has no action.");
        }
    }
}
