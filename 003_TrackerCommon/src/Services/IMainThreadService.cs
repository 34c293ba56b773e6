/*
 * Declares queuing an action to run on the main thread.
 */
using System;

namespace Tracker.Common.Services
{
    public interface IMainThreadService
    {
        void BeginInvokeOnMainThread(Action action);
    }
}
