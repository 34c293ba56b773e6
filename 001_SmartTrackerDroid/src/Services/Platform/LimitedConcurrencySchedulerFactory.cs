using System.Threading.Tasks;
using SmartTracker.Helpers.TaskHelpers;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Task schedulers that run at most the given number of tasks at a time.
    /// </summary>
    public class LimitedConcurrencySchedulerFactory : ILimitedConcurrencySchedulerFactory
    {
        public TaskScheduler Create(int maxDegreeOfParallelism)
        {
            return new ConcurrentExclusiveSchedulerPair(TaskScheduler.Default, maxDegreeOfParallelism).ConcurrentScheduler;
        }
    }
}
