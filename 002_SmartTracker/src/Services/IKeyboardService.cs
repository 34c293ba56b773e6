using System;

namespace SmartTracker.Services
{
    public interface IKeyboardService
    {
        event EventHandler<KeyboardEventArgs> KeyboardWillShow;

        event EventHandler<KeyboardEventArgs> KeyboardWillHide;

        void RegisterForKeyboardNotifications();

        void UnRegisterForKeyboardNotifications();
    }
}
