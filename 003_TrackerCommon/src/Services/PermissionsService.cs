using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace Tracker.Common.Services
{
    public class PermissionsService : IPermissionsService
    {
        private readonly ILogService logService;

        public PermissionsService()
        {
            logService = DependencyService.Get<ILogService>();
        }

        public bool IsExecuting { get; set; }

        public async Task<bool> RequestAllPermission()
        {
            try
            {
                if (IsExecuting) return false;

                IsExecuting = true;
                var permissions = await GetPermissions();

                if (permissions.Count > 0)
                {
                    var permissionResult =
                        await CrossPermissions.Current.RequestPermissionsAsync(permissions.ToArray());

                    //At least one permission is not granted
                    if (permissionResult.ContainsValue(PermissionStatus.Denied) ||
                        permissionResult.ContainsValue(PermissionStatus.Disabled) ||
                        permissionResult.ContainsValue(PermissionStatus.Restricted) ||
                        permissionResult.ContainsValue(PermissionStatus.Unknown))
                    {
                        IsExecuting = false;
                        return false;
                    }
                }

                IsExecuting = false;
                return true;
            }
            catch (Exception e)
            {
                IsExecuting = false;
                logService.Error(e);
                return false;
            }
            finally
            {
                IsExecuting = false;
            }
        }

        private static async Task<List<Permission>> GetPermissions()
        {
            var permissions = new List<Permission>();

            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage) !=
                PermissionStatus.Granted)
                permissions.Add(Permission.Storage);

            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone) != PermissionStatus.Granted)
                permissions.Add(Permission.Phone);

            return permissions;
        }
    }
}
