using System.Threading.Tasks;
using Tracker.Common.Enums;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Alert dialogs, shown over the main page on the main thread.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task ShowDialogAsync(string title, string message, string cancel)
        {
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, cancel));
        }

        public async Task<MessageBoxResult> ShowExtendedDialogAsync(string title, string message, MessageBoxButton button, string OkString = "OK", string YesString = "Yes",
                                                                    string NoString = "No", string CancelString = "Cancel")
        {
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    return await Alert(title, message, OkString, CancelString) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
                case MessageBoxButton.YesNo:
                    return await Alert(title, message, YesString, NoString) ? MessageBoxResult.Yes : MessageBoxResult.No;
                case MessageBoxButton.Cancel:
                    await ShowDialogAsync(title, message, CancelString);
                    return MessageBoxResult.Cancel;
                case MessageBoxButton.Yes:
                    await ShowDialogAsync(title, message, YesString);
                    return MessageBoxResult.Yes;
                case MessageBoxButton.No:
                    await ShowDialogAsync(title, message, NoString);
                    return MessageBoxResult.No;
                default:
                    await ShowDialogAsync(title, message, OkString);
                    return MessageBoxResult.OK;
            }
        }

        private static Task<bool> Alert(string title, string message, string accept, string cancel)
        {
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, accept, cancel));
        }
    }
}
