using SmartTracker.Enums;
using SmartTracker.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Runs the action of a push command. No command is defined yet, so each one is only logged.
    /// </summary>
    public class PushCommandService : IPushCommandService
    {
        public void CheckAndLaunchPushCommand(PushCommandTypeEnums pushCommandType)
        {
            App.LogService?.Info($"Push command {pushCommandType} has no action.");
        }
    }
}
