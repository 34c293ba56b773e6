using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tracker.Common;
using Tracker.Common.Enums.Api;
using Tracker.Common.Enums.Extensions;
using Tracker.Common.Extensions;
using Tracker.Common.Models;
using Tracker.Common.Models.Api;
using Tracker.Common.Models.Exceptions;
using Tracker.Common.Providers;
using Tracker.Common.Providers.CultureProvider;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Tracker.Common.Tests
{
    // A local HttpListener in the place of the user and viewer servers, which the code calls over https on the default port:
    // requests to the host "tracker.test" are redirected to it (as plain http) before they leave the handler.
    // It answers user "ann"/"secret" and records the last request. The services and AppInfo values it sets are put back when it ends.
    public sealed class TrackerCommonServer : IDisposable, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly HttpListener listener = new HttpListener();
        readonly IDisposable subscription;
        readonly int port;

        readonly List<Action> restore = new List<Action>();

        public string LastRequest, LastBody, LastAuthorization, LastAppKey;
        public readonly MemorySettings Settings = new MemorySettings();

        public TrackerCommonServer()
        {
            // DependencyService needs the platform's assembly list; the job tests' host may have set a full platform already.
            try { _ = Device.PlatformServices; }
            catch (InvalidOperationException) { Device.PlatformServices = DispatchProxy.Create<IPlatformServices, AssembliesOnlyPlatform>(); }
            var saved = (AppInfo.API_KEY, AppInfo.ClientName, AppInfo.HTTP_PORT_USER, AppInfo.HTTP_HOSTNAME_USER, AppInfo.HTTP_HOSTNAME_VIEWER, AppInfo.HTTP_HOSTNAME_DEVICE, AppInfo.HTTP_HOSTNAME_DEVICE_CONFIG);
            restore.Add(() => (AppInfo.API_KEY, AppInfo.ClientName, AppInfo.HTTP_PORT_USER, AppInfo.HTTP_HOSTNAME_USER, AppInfo.HTTP_HOSTNAME_VIEWER, AppInfo.HTTP_HOSTNAME_DEVICE, AppInfo.HTTP_HOSTNAME_DEVICE_CONFIG) = saved);
            (AppInfo.API_KEY, AppInfo.ClientName, AppInfo.HTTP_PORT_USER) = ("key-1", "client", 0);
            AppInfo.HTTP_HOSTNAME_USER = AppInfo.HTTP_HOSTNAME_VIEWER = AppInfo.HTTP_HOSTNAME_DEVICE = AppInfo.HTTP_HOSTNAME_DEVICE_CONFIG = "tracker.test";
            Use<ILogService>(new NullLog());
            Use<ISettingsService>(Settings);
            Use<ICultureService>(new CultureService());
            Use<ILocalizationService>(new LocalizationService());
            Use<IPersistanceProvider>(new PersistanceProvider());
            Use<IWebApiProvider>(new WebApiProvider());

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            _ = ServeAsync();
            subscription = DiagnosticListener.AllListeners.Subscribe(this);
        }

        void Use<T>(T instance) where T : class
        {
            var previous = CustomDependencyService.Instance.Get<T>();
            restore.Add(() => CustomDependencyService.Instance.Register(previous));
            CustomDependencyService.Instance.Register(instance);
        }

        async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
                var request = context.Request;
                LastRequest = request.HttpMethod + " " + request.Url.PathAndQuery;
                LastBody = new StreamReader(request.InputStream).ReadToEnd();
                LastAuthorization = request.Headers["Authorization"];
                LastAppKey = request.Headers["App-Key"];

                bool allowed = LastAuthorization == "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann:secret"));
                var answer = Encoding.UTF8.GetBytes(!allowed ? "" : LastRequest.StartsWith("GET /user/") ? "{\"Username\":\"ann\"}" : "{}");
                context.Response.StatusCode = allowed ? 200 : 403;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void OnNext(DiagnosticListener value)
        {
            if (value.Name == "HttpHandlerDiagnosticListener") value.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key != "System.Net.Http.Request") return;
            var request = (HttpRequestMessage)value.Value.GetType().GetProperty("Request").GetValue(value.Value);
            if (request.RequestUri.Host == "tracker.test")
                request.RequestUri = new UriBuilder(request.RequestUri) { Scheme = "http", Host = "127.0.0.1", Port = port }.Uri;
        }

        public void OnError(Exception error) { }
        public void OnCompleted() { }

        public void Dispose()
        {
            subscription.Dispose();
            listener.Stop();
            restore.ForEach(action => action());
        }
    }

    public class AssembliesOnlyPlatform : DispatchProxy
    {
        protected override object Invoke(MethodInfo method, object[] args) =>
            method.Name == nameof(IPlatformServices.GetAssemblies) ? AppDomain.CurrentDomain.GetAssemblies()
            : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    // The services and AppInfo are process-wide, so these tests run alone, not beside the job tests.
    [CollectionDefinition("TrackerCommon", DisableParallelization = true)]
    public class TrackerCommonCollection
    {
    }

    [Collection("TrackerCommon")]
    public class TrackerCommonTests : IClassFixture<TrackerCommonServer>
    {
        static readonly LoginData Ann = new LoginData { User = "ann", Password = "secret" };
        readonly TrackerCommonServer server;
        readonly MemorySettings settings;

        public TrackerCommonTests(TrackerCommonServer server)
        {
            this.server = server;
            settings = server.Settings;
        }

        static StateData State(int? status, double? odometer, params Digital[] digitals) => new StateData
        {
            Infos = new List<StateInfo> { new StateInfo { Type = InfoType.Status, Value = status }, new StateInfo { Type = InfoType.InCharge, Value = 1 } },
            Counters = new List<StateCounter> { new StateCounter { Type = CounterType.Odometer, Value = odometer } },
            Inputs = new StateDigitals { Digital = new List<Digital>(digitals) },
            Outputs = new StateDigitals(),
        };

        [Fact]
        public void ExtractReadsTheStateAndThrowsWhereAnEntryIsMissing()
        {
            var alert = new AlertData { State = State(2, 1500.5, new Digital { Index = 0, Type = 0 }, new Digital { Index = 1, Type = 0 },
                                                              new Digital { Index = 0, Type = DigitalOutputType.Siren }, new Digital { Index = 2, Type = (DigitalOutputType)11 }) };
            Assert.Equal(AlertStatus.InProgress, alert.ExtractAlertStatus());
            Assert.Equal(1500.5, alert.ExtractOdometer());
            Assert.True(alert.ExtractBatteryCharging());
            Assert.Equal(0, alert.ExtractBatteryLevel());
            Assert.Equal(new[] { 1, 0 }, alert.ExtractInputsDigital().ConvertAll(d => d.Index));
            Assert.Null(alert.ExtractOuputsDigital());
            Assert.Throws<ArgumentNullException>(() => alert.ExtractHorometer());

            var device = new DeviceData { State = State(null, null) };
            Assert.Throws<ArgumentNullException>(() => device.ExtractDeviceStatus());
            Assert.Throws<ArgumentNullException>(() => device.ExtractOdometer());
            Assert.Equal(DeviceStatus.Parked, new DeviceData { State = State(3, 0) }.ExtractDeviceStatus());
        }

        [Fact]
        public void WeeksConvertToSevenDaysEach()
        {
            Assert.Equal(TimeSpan.FromDays(14), 2d.ToTimeSpan(TimeTypeUnits.Week));
        }

        [Fact]
        public async Task HttpProviderBuildsTheListQueryWithBasicCredentials()
        {
            var result = await new HttpProvider().GetDeviceList(Ann, 2, false, "a b&c", DeviceStatus.Stop);

            Assert.NotNull(result);
            Assert.Equal("GET /devices?limit=300&offset=600&order=desc&name=a%20b%26c&status=2", server.LastRequest);
            Assert.Equal("Basic YW5uOnNlY3JldA==", server.LastAuthorization);
            Assert.Equal("key-1", server.LastAppKey);
        }

        [Fact]
        public async Task HttpProviderPostsCommandsAsFormText()
        {
            await new HttpProvider().SendMessageWithValueAsync(Ann, "42", "7", true);

            Assert.Equal("POST /messages", server.LastRequest);
            Assert.Equal("deviceId=42&commandType=7&commandValue=1", server.LastBody);
        }

        [Fact]
        public async Task HttpProviderTurnsForbiddenAndMissingLoginIntoLoginException()
        {
            var provider = new HttpProvider();

            await Assert.ThrowsAsync<LoginException>(() => provider.GetAlertDetail(new LoginData { User = "ann", Password = "wrong" }, "5"));
            Assert.Equal("GET /alerts/5", server.LastRequest);
            await Assert.ThrowsAsync<LoginException>(() => provider.GetAlertDetail(null, "5"));
            await Assert.ThrowsAsync<LoginException>(() => provider.GetUserConfiguration(new LoginData { User = "ann", Password = "wrong" }));
            Assert.Equal("GET /config", server.LastRequest);
        }

        [Fact]
        public async Task LoginServiceKeepsTheLoginUntilLogout()
        {
            var loginService = new LoginService();

            Assert.Null(await loginService.LoginUserWithSavedLoginDataAsync());
            await Assert.ThrowsAsync<HttpRequestException>(() => loginService.LoginUserWithLoginDataAsync(new LoginData { User = "ann", Password = "wrong" }));
            Assert.Null(settings.SecureStoreRead<LoginData>("TrackViewer_LoginData"));

            Assert.Equal("ann", (await loginService.LoginUserWithLoginDataAsync(Ann)).Username);
            Assert.Equal("GET /user/client", server.LastRequest);
            Assert.Equal("ann", (await loginService.LoginUserWithSavedLoginDataAsync()).Username);

            await loginService.Logout();
            Assert.Null(await loginService.LoginUserWithSavedLoginDataAsync());
        }

        [Fact]
        public void TranslateFallsBackToTheKey()
        {
            Assert.Equal("User", new TranslateExtension { Text = "LoginUser" }.ProvideValue(null));
            Assert.Equal("NoSuchKey", new TranslateExtension { Text = "NoSuchKey" }.ProvideValue(null));
        }
    }

    public class MemorySettings : ISettingsService
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void Init() { }
        public string GetValueOrDefaultForGroup(string key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public T GetValueOrDefaultForGroup<T>(string key) => SecureStoreRead<T>(key);
        public void AddOrUpdateValueForGroup(string key, string value) => values[key] = value;
        public void AddOrUpdateValueForGroup<T>(string key, T value) => SecureStoreSave(key, value);
        public void RemoveValueForGroup(string key) => values.Remove(key);
        public bool SecureStoreSave(string key, string data) { values[key] = data; return true; }
        public string SecureStoreRead(string key) => values.TryGetValue(key, out var v) ? v : null;
        public bool SecureStoreSave<T>(string key, T value) => SecureStoreSave(key, JsonConvert.SerializeObject(value));
        public T SecureStoreRead<T>(string key) => values.TryGetValue(key, out var v) ? JsonConvert.DeserializeObject<T>(v) : default;
        public bool SecureStoreRemove(string key) => values.Remove(key);
    }

    public class NullLog : ILogService
    {
        public string LastLogText => null;
        public string FilePath => null;
        public void Error(Exception ex) { }
        public void Error(string message) { }
        public void Error(string message, Exception ex) { }
        public void Info(string message) { }
        public void Info(string message, Exception ex) { }
        public Task<string> GetFileText(bool deleteOldFile) => Task.FromResult("");
        public byte[] GetArrayBytesLog() => new byte[0];
        public void RestartLog() { }
    }
}
