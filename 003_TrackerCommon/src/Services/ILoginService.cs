/*
 * Declares login from saved data or from supplied LoginData, each yielding
 * UserConfigurationParams, and a logout.
 */
using System.Threading.Tasks;
using Tracker.Common.Models;
using Tracker.Common.Models.Configurations;

namespace Tracker.Common.Services
{
    public interface ILoginService
    {
        Task<UserConfigurationParams> LoginUserWithSavedLoginDataAsync();
        Task<UserConfigurationParams> LoginUserWithLoginDataAsync(LoginData loginData);
        Task Logout();
    }
}
