using System.Threading.Tasks;

namespace SmartTracker.Helpers.TaskHelpers
{
    public interface ILimitedConcurrencySchedulerFactory
    {
        TaskScheduler Create(int maxDegreeOfParallelism);
    }
}
