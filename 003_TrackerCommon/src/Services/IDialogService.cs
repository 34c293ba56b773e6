/*
 * Declares two dialogs: a simple one with one dismiss label, and an extended one. Its buttons are
 * chosen by MessageBoxButton, take labels that can be overridden, and report a MessageBoxResult.
 */
using Tracker.Common.Enums;
using System.Threading.Tasks;

namespace Tracker.Common.Services
{
    public interface IDialogService
    {
        Task ShowDialogAsync(string title, string message, string cancel);

        Task<MessageBoxResult> ShowExtendedDialogAsync(string title, string message, MessageBoxButton button, string OkString = "OK", string YesString = "Yes",
                                                       string NoString = "No", string CancelString = "Cancel");
    }
}
