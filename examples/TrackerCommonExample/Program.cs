// TrackerCommon used as a library by a caller of its own: the README's example as a program. It starts the Forms
// platform as a caller's app does (here on the Android stand-in), then runs the example against the stand-in server
// (`dotnet run --project examples/TrackerCommonExample` with the server running), printing what each line gives.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.OS;
using Newtonsoft.Json;
using Tracker.Common;
using Tracker.Common.Enums.Api;
using Tracker.Common.Enums.Configuration;
using Tracker.Common.Enums.Extensions;
using Tracker.Common.Enums.Settings;
using Tracker.Common.Extensions;
using Tracker.Common.Models;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Providers;
using Tracker.Common.Providers.CultureProvider;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Tracker.Common.ViewModels.Login;
using Tracker.Common.ViewModels.Settings;
using Tracker.Common.Views.Controls;
using Tracker.Common.Views.Login;
using Tracker.Common.Views.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

// The phone's part: the caller's activity is launched on this thread, which then runs the main thread's queue; the
// example runs on it as the caller's own code would.
AndroidDevice.Launch<ExampleActivity>();
var done = false;
Device.BeginInvokeOnMainThread(async () =>
{
    try
    {
        await Example.RunAsync();
    }
    catch (Exception e)
    {
        Console.WriteLine(e);
        Environment.ExitCode = 1;
    }
    done = true;
});
while (!done)
    AndroidDevice.RunMainThreadQueue(50);

static class Example
{
    public static async Task RunAsync()
    {
        AppInfo.ApplicationName = ApplicationName.TrackViewer; AppInfo.AppName = "Tracker example"; AppInfo.EnvironmentName = "Release";
        AppInfo.ClientName = "Test"; AppInfo.API_KEY = "YOUR_API_KEY"; AppInfo.HOST_FOR_LOGIN = "demo.dashboard.example";
        AppInfo.HTTP_HOSTNAME_USER = "www.portal.example/outbound/driver/1.0";
        AppInfo.HTTP_HOSTNAME_VIEWER = "demo.dashboard.example/api/1.2";
        AppInfo.HTTP_HOSTNAME_DEVICE = "test.devicehub.example";
        AppInfo.HTTP_HOSTNAME_DEVICE_CONFIG = "www.portal.example/outbound/device/1.0";
        AppInfo.LoginCustomTextTitleResource = "LoginCustomTextTitle"; AppInfo.LoginCustomTextDescResource = "LoginCustomTextDesc";
        var services = CustomDependencyService.Instance;          // also fills Xamarin.Forms' DependencyService
        services.Register<ILogService>(new Tracker.Common.Services.LogService.LogService());   // ApplicationData/Log.txt
        services.Register<ISettingsService>(new ExampleSettingsStore());
        services.Register<ICultureService>(new CultureService());
        services.Register<ILocalizationService>(new LocalizationService());    // {i18n:Translate LoginUser} in XAML
        services.Register<IPersistanceProvider>(new PersistanceProvider());
        services.Register<IWebApiProvider>(new WebApiProvider());
        services.Register<ILoginService>(new LoginService());
        var myNavigation = new ExampleNavigation();
        var myConfiguration = new ExampleConfiguration();
        services.Register<INavigationService>(myNavigation);                   // : AbstractNavigationService
        services.Register<IConfigurationService>(myConfiguration);

        var login = new LoginData { User = "driver", Password = "Driver#2025" };
        var me = await services.Get<ILoginService>().LoginUserWithLoginDataAsync(login);  // stored; LoginUserWithSavedLoginDataAsync() later
        Console.WriteLine($"logged in: {me.Name}; again from the stored login: {(await services.Get<ILoginService>().LoginUserWithSavedLoginDataAsync()).Name}");
        var http = new HttpProvider();                                          // a 403 raises LoginException
        var devices = await http.GetDeviceList(login, 0, sortAsc: true);
        Console.WriteLine($"devices: {string.Join(", ", devices.Devices.Select(d => d.Name))}");
        var vehicle = (await http.GetDeviceDetail(login, devices.Devices[0].Id)).Device;
        Console.WriteLine($"{vehicle.Name}: {vehicle.ExtractDeviceStatus()}, {vehicle.ExtractOdometer().ToKilometers(DistanceTypeUnits.Kilometer)}");
        var alerts = await http.GetAlertsList(login, 0, false, status: AlertStatus.Open);   // GetAlertDetail(login, id)
        Console.WriteLine($"open alerts: {string.Join(", ", alerts.Alerts.Select(a => a.Name))}");
        Console.WriteLine($"command 42 sent: {(await http.SendMessageWithValueAsync(login, vehicle.Id, "42", true)).Success}");  // SendMessageAsync(login, vehicle.Id, "1")
        var viaRefit = await services.Get<IWebApiProvider>().ApiViewer.GetDevices(10, 0, "asc");  // after the login
        Console.WriteLine($"devices through Refit: {viaRefit.Content.Devices.Count}");

        Application.Current.Resources = new Tracker.Common.Themes.MainTheme();  // the keys the library's pages use
        await myNavigation.PushModalAsync<LoginView, LoginViewModel>();         // logged in: myNavigation.PushMasterDetailAsRoot()
        await myNavigation.LogInThroughLoginView("driver", "wrong");
        await myNavigation.LogInThroughLoginView("driver", "Driver#2025");
        await myNavigation.PushAsync<SettingsDetailView, SettingsDetailViewModel>(vm =>
        {
            vm.TypeDetail = SettingsNavigationType.Enum; vm.Options = new ObservableCollection<string> { "Default", "Low", "High" };
            vm.OptionName = nameof(AppConfigurationParams.LocationConfiguration);  // the choice is saved through IConfigurationService
        });
        await myNavigation.ChooseInSettingsDetailView("High");
        Console.WriteLine($"location configuration saved: {(await myConfiguration.GetAppConfigurationAsync()).LocationConfiguration}");

        var cached = await new PersistanceProvider().GetSecureStoreOrFetchObjectAsync("me", () => Task.FromResult(me));
        Console.WriteLine($"kept in the secure store: {cached.Name}");
        var granted = await new PermissionsService().RequestAllPermission();
        Console.WriteLine($"permissions granted: {granted}");
        Console.WriteLine(DateTimeOffset.Now.AddMinutes(-90).TimeAgo());      // "1h"
        await services.Get<ILoginService>().Logout();                          // clears the APIs, caches and stored login
        Console.WriteLine($"logged out: stored login {(await services.Get<ILoginService>().LoginUserWithSavedLoginDataAsync() == null ? "gone" : "kept")}");
    }
}

/// <summary>The caller's activity: it starts Forms and loads the caller's application.</summary>
class ExampleActivity : FormsAppCompatActivity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        Forms.Init(this, savedInstanceState);
        LoadApplication(new ExampleApp());
    }
}

/// <summary>The caller's application: its own first page until the library's login hands back.</summary>
class ExampleApp : Application
{
    public ExampleApp() => MainPage = new NavigationPage(new ContentPage { Title = "Tracker example" });
}

/// <summary>The caller's navigation, handed to the library: its master-detail root holds the caller's pages.</summary>
class ExampleNavigation : AbstractNavigationService
{
    readonly TaskCompletionSource<bool> rooted = new TaskCompletionSource<bool>();

    public override Task PushDeviceMapViewFromDeviceListView(Position position) => Task.CompletedTask;

    public override void PushMasterDetailAsRoot() => PushMasterDetailAsRoot(new ContentPage { Title = "Devices" });

    public override void PushMasterDetailAsRoot<TView, TViewModel>(Action<TViewModel> action = null) =>
        PushMasterDetailAsRoot((Page)(object)CreateInstanceView<TView, TViewModel>(action));

    void PushMasterDetailAsRoot(Page detail)
    {
        Application.Current.MainPage = new MasterDetailPage { Master = new ContentPage { Title = "Menu" }, Detail = new NavigationPage(detail) };
        Console.WriteLine("PushMasterDetailAsRoot: the caller's menu and devices page are the root");
        rooted.TrySetResult(true);
    }

    /// <summary>Types into the LoginView shown and taps its login button, as a user does; prints the library's answer to a refused login.</summary>
    public async Task LogInThroughLoginView(string user, string password)
    {
        var view = (LoginView)Application.Current.MainPage.Navigation.ModalStack.Last();
        view.FindByName<Entry>("EntryUser").Text = user;
        view.FindByName<Entry>("EntryPassword").Text = password;
        var button = ((Grid)view.FindByName<ButtonWithLoadingAndErrorText>("BtnDoLoginWithText").Content).Children.OfType<Button>().Single();
        ((IButtonController)button).SendClicked();
        while (view.ViewModel.IsValidated && !rooted.Task.IsCompleted)
            await Task.Delay(100);
        if (!view.ViewModel.IsValidated)
            Console.WriteLine($"LoginView, {user}/{password}: {button.Text}");
    }

    /// <summary>Picks the option in the SettingsDetailView shown and taps its send button.</summary>
    public async Task ChooseInSettingsDetailView(string option)
    {
        var page = CurrentPage;
        var form = (SettingsDetailEnumView)page.FindByName<ContentView>("MainContent").Content;
        form.FindByName<Picker>("PickerOptions").SelectedItem = option;
        ((IMenuItemController)page.FindByName<ToolbarItem>("BtnSend")).Activate();
        while (CurrentPage == page)
            await Task.Delay(100);
    }
}

/// <summary>The caller's app configuration, kept for the run.</summary>
class ExampleConfiguration : IConfigurationService
{
    AppConfigurationParams app = AppConfigurationParams.CreateDefault();
    TrackViewerConfigurationParams trackViewer = new TrackViewerConfigurationParams();

    public Task<AppConfigurationParams> GetAppConfigurationAsync() => Task.FromResult(app);

    public Task SaveAppConfigurationAsync(AppConfigurationParams appConfigurationParams) => Task.FromResult(app = appConfigurationParams);

    public Task<TrackViewerConfigurationParams> GetTrackViewerConfigurationAsync() => Task.FromResult(trackViewer);

    public Task SaveTrackViewerConfigurationAsync(TrackViewerConfigurationParams trackViewerConfiguration) => Task.FromResult(trackViewer = trackViewerConfiguration);
}

/// <summary>The caller's settings store, each value kept as JSON for the run.</summary>
class ExampleSettingsStore : ISettingsService
{
    readonly Dictionary<string, string> group = new Dictionary<string, string>(), secure = new Dictionary<string, string>();

    public void Init() { }

    public string GetValueOrDefaultForGroup(string key, string defaultValue) => group.TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<string>(json) : defaultValue;

    public T GetValueOrDefaultForGroup<T>(string key) => group.TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<T>(json) : default(T);

    public void AddOrUpdateValueForGroup(string key, string value) => group[key] = JsonConvert.SerializeObject(value);

    public void AddOrUpdateValueForGroup<T>(string key, T value) => group[key] = JsonConvert.SerializeObject(value);

    public void RemoveValueForGroup(string key) => group.Remove(key);

    public bool SecureStoreSave(string key, string data) => SecureStoreSave<string>(key, data);

    public string SecureStoreRead(string key) => SecureStoreRead<string>(key);

    public bool SecureStoreSave<T>(string key, T value)
    {
        secure[key] = JsonConvert.SerializeObject(value);
        return true;
    }

    public T SecureStoreRead<T>(string key) => secure.TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<T>(json) : default(T);

    public bool SecureStoreRemove(string key) => secure.Remove(key);
}
