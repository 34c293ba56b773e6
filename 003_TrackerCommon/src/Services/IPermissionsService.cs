/*
 * Declares a settable executing flag and a request for all permissions.
 */
using System.Threading.Tasks;

namespace Tracker.Common.Services
{
    public interface IPermissionsService
    {
        bool IsExecuting { get; set; }

        Task<bool> RequestAllPermission();
    }
}
