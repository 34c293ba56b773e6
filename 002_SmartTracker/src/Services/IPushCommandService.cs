/*
 * Declares one method that checks and launches a given push command type.
 */
using SmartTracker.Enums;

namespace SmartTracker.Services
{
    public interface IPushCommandService
    {
        void CheckAndLaunchPushCommand(PushCommandTypeEnums pushCommandType);
    }
}
