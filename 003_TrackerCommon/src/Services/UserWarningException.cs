using System;
using System.Threading.Tasks;

namespace Tracker.Common.Services
{
    public class UserWarningException : IUserWarningExceptionService
    {
        private readonly IDependencyService dependencyService;
        private readonly IDialogService dialogService;
        private readonly ILogService logService;

        public UserWarningException()
            : this(CustomDependencyService.Instance)
        {
        }

        public UserWarningException(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;

            dialogService = this.dependencyService.Get<IDialogService>();
            logService = this.dependencyService.Get<ILogService>();
        }

        public void RegisterException(string message, Exception e)
        {
            logService.Error("Exception catched from WarningException service: " + message, e);
        }

        public async Task RegisterExceptionAndWarnUserAsync(string exceptionMessage, Exception e,
                                                            string userMessage, string okString)
        {
            //Warn user befor logging exception
            await dialogService.ShowDialogAsync(AppInfo.AppName, userMessage, okString);

            RegisterException(exceptionMessage, e);
        }

        public void RegisterExceptionAndWarnUser(string exceptionMessage, Exception e, string userMessage, string okString)
        {
            _ = RegisterExceptionAndWarnUserAsync(exceptionMessage, e, userMessage, okString);
        }
    }
}
