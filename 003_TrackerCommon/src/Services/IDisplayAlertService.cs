/*
 * Declares three alert dialogs: a plain one, a confirmation that returns a bool, and an action
 * sheet that returns a string from the given buttons.
 */
using System.Threading.Tasks;

namespace Tracker.Common.Services
{
    public interface IDisplayAlertService
    {
        Task ShowDialogAsync(string title, string message = "", string cancel = "");
        Task<bool> ShowDialogConfirmationAsync(string title, string message = "", string cancel = "", string ok = "");

        Task<string> DisplayActionSheet(string title, string cancel, string[] buttons);
    }
}
