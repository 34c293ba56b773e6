using System;
using System.Threading.Tasks;

namespace SmartTracker.Helpers.TaskHelpers
{
    public static class AsyncInline
    {
        /// <summary>
        /// Runs the task to completion on the calling thread, off any synchronization context, and
        /// rethrows its exception.
        /// </summary>
        public static void Run(Func<Task> task)
        {
            Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
