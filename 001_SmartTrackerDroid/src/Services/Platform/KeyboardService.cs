using System;
using SmartTracker.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Soft keyboard notifications: while registered, the platform's keyboard changes reach the
    /// KeyboardWillShow and KeyboardWillHide subscribers.
    /// </summary>
    public class KeyboardService : IKeyboardService
    {
        private bool registered;

        public event EventHandler<KeyboardEventArgs> KeyboardWillShow;

        public event EventHandler<KeyboardEventArgs> KeyboardWillHide;

        public void RegisterForKeyboardNotifications() => registered = true;

        public void UnRegisterForKeyboardNotifications() => registered = false;

        /// <summary>
        /// Called by the platform when the keyboard opens (height above zero) or closes.
        /// </summary>
        public void OnKeyboardChanged(double height)
        {
            if (registered)
            {
                (height > 0 ? KeyboardWillShow : KeyboardWillHide)?.Invoke(this, new KeyboardEventArgs { Height = height });
            }
        }
    }
}
