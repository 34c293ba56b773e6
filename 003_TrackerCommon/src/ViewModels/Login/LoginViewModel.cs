using System;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using Tracker.Common.Models;
using Tracker.Common.Services;
using Tracker.Common.ViewModels.Base;

namespace Tracker.Common.ViewModels.Login
{
    /// <summary>
    /// Sign-in screen: logs in through ILoginService and, when the server accepts the
    /// credentials, makes the master-detail page the root.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private readonly ILoginService loginService;
        private readonly INavigationService navigationService;
        private readonly ReactiveCommand<Unit, Unit> doLoginAsyncCommand;
        private readonly ObservableAsPropertyHelper<bool> isLoading;

        private bool isValidated = true;
        private string user;
        private string password;
        private string appName;
        private string customLoginTextTitle;
        private string customLoginTextDesc;

        public LoginViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public LoginViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            loginService = this.dependencyService.Get<ILoginService>();
            navigationService = this.dependencyService.Get<INavigationService>();

            appName = AppInfo.AppName;
            customLoginTextTitle = localizationService?.GetText(AppInfo.LoginCustomTextTitleResource);
            customLoginTextDesc = localizationService?.GetText(AppInfo.LoginCustomTextDescResource);

            // Login is enabled only when both fields hold non-whitespace text.
            var canLogin = this.WhenAnyValue(vm => vm.User, vm => vm.Password,
                                             (u, p) => !string.IsNullOrWhiteSpace(u) && !string.IsNullOrWhiteSpace(p));
            doLoginAsyncCommand = ReactiveCommand.CreateFromTask(DoLoginAsync, canLogin);
            isLoading = doLoginAsyncCommand.IsExecuting.ToProperty(this, vm => vm.IsLoading);
        }

        public ReactiveCommand<Unit, Unit> DoLoginAsyncCommand => doLoginAsyncCommand;

        public bool IsLoading => isLoading.Value;

        public bool IsValidated
        {
            get => isValidated;
            set => this.RaiseAndSetIfChanged(ref isValidated, value);
        }

        public string AppName
        {
            get => appName;
            set => this.RaiseAndSetIfChanged(ref appName, value);
        }

        public string CustomLoginTextTitle
        {
            get => customLoginTextTitle;
            set => this.RaiseAndSetIfChanged(ref customLoginTextTitle, value);
        }

        public string CustomLoginTextDesc
        {
            get => customLoginTextDesc;
            set => this.RaiseAndSetIfChanged(ref customLoginTextDesc, value);
        }

        public string User
        {
            get => user;
            set
            {
                // Editing either field clears an earlier failed-login flag.
                IsValidated = true;
                this.RaiseAndSetIfChanged(ref user, value);
            }
        }

        public string Password
        {
            get => password;
            set
            {
                IsValidated = true;
                this.RaiseAndSetIfChanged(ref password, value);
            }
        }

        private async Task DoLoginAsync()
        {
            try
            {
                var config = await loginService.LoginUserWithLoginDataAsync(new LoginData { User = user, Password = password, CreatedAt = DateTime.Now });
                IsValidated = config != null;
            }
            catch (Exception ex)
            {
                // Rejected credentials and unreachable servers both leave the user on this page.
                logService?.Error("Login failed.", ex);
                IsValidated = false;
            }

            if (IsValidated)
            {
                navigationService?.PushMasterDetailAsRoot();
            }
        }
    }
}
