/*
 * Event arguments carrying one settable double, Height, for handlers.
 */
using System;

namespace SmartTracker.Services
{
    public class KeyboardEventArgs : EventArgs {
        public double Height { get; set; }
    }
}
