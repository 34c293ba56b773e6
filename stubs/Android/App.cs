// Stand-in for Android's application model (Android.App, Android.Content, Android.OS) and for the device that runs it (AndroidDevice, the host's handle).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android
{
    /// <summary>The device's part, for the host: activities in front, the main thread's queue, intents from outside.</summary>
    public static class AndroidDevice
    {
        /// <summary>Starts an activity as the launcher does: OnCreate, OnStart, OnResume.</summary>
        public static T Launch<T>() where T : Activity, new()
        {
            var activity = new T();
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        }

        /// <summary>The home button: the activity is paused and stopped.</summary>
        public static void Background(Activity activity)
        {
            activity.PerformPause();
            activity.PerformStop();
        }

        /// <summary>Back to the app: the activity is started and resumed again.</summary>
        public static void Foreground(Activity activity)
        {
            activity.PerformStart();
            activity.PerformResume();
        }

        /// <summary>Whether the activity is in front: resumed, not paused.</summary>
        public static bool InFront(Activity activity) => activity.InFront;

        /// <summary>The back button.</summary>
        public static void Back(Activity activity) => activity.OnBackPressed();

        /// <summary>Runs what is queued for the main thread (waiting up to the given time for the first item); returns how many ran.</summary>
        public static int RunMainThreadQueue(int waitMilliseconds = 0) => MainLoop.Run(waitMilliseconds);

        /// <summary>Delivers an intent to each receiver class whose [IntentFilter] names its action, as the system does; returns how many got it.</summary>
        public static int SendBroadcast(Intent intent)
        {
            var receivers = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types)
                .Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                    && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                .ToList();
            foreach (var type in receivers)
                ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application.Context, intent);
            return receivers.Count;
        }

        /// <summary>A fix from the device's location sensors (speed in m/s), given to the location providers' listeners.</summary>
        public static void ReportLocation(double latitude, double longitude, float speed = 0) =>
            MainLoop.Post(() => Android.Locations.LocationManager.Instance.Report(latitude, longitude, speed));

        /// <summary>An activity the device's recognition detects, by its DetectedActivity name (InVehicle, OnBicycle, OnFoot, Still, Unknown, Tilting, Walking, Running).</summary>
        public static void ReportActivity(string name)
        {
            var type = (int)(typeof(Android.Gms.Location.DetectedActivity).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null)
                ?? throw new ArgumentException("Unknown activity " + name));
            MainLoop.Post(() => Android.Gms.Location.ActivityRecognitionClient.Instance.Report(type));
        }

        /// <summary>The Forms pages on the screen, outermost first.</summary>
        public static IReadOnlyList<Xamarin.Forms.Page> ShownPages => Xamarin.Forms.Platform.Android.Platform.Shown;

        /// <summary>The alert dialogs open, the last one in front.</summary>
        public static IReadOnlyList<Xamarin.Forms.Internals.AlertArguments> Alerts => Xamarin.Forms.Platform.Android.Platform.Alerts;

        /// <summary>A press on the front dialog's accept (true) or cancel (false) button.</summary>
        public static void AnswerAlert(bool accept) => Xamarin.Forms.Platform.Android.Platform.Answer(accept);

        /// <summary>The notifications in the status bar, by id.</summary>
        public static IReadOnlyDictionary<int, Notification> Notifications => NotificationManager.Instance.Active;

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }

    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 17170445;
        }
    }
}

namespace Android.OS
{
    /// <summary>The main thread's message queue; the host runs it through AndroidDevice.RunMainThreadQueue.</summary>
    internal sealed class MainLoop : SynchronizationContext
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly MainLoop instance = new MainLoop();
        static Thread thread;

        internal static bool IsMainThread => Thread.CurrentThread == thread;

        internal static void Post(Action action) => queue.Add(action);

        /// <summary>Makes the calling thread the main thread, with the queue as its synchronization context.</summary>
        internal static void Attach()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(instance);
        }

        internal static int Run(int waitMilliseconds)
        {
            Attach();
            var count = 0;
            while (queue.TryTake(out var action, count == 0 ? waitMilliseconds : 0))
            {
                count++;
                try { action(); }
                catch (Exception e) { AndroidEnvironment.RaiseThrowable(e); }
            }
            return count;
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            queue.Add(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public string GetString(string key) => Values.TryGetValue(key, out var value) ? value as string : null;
    }

    public interface IBinder { }

    public interface IParcelable { }

    public class Binder : Java.Lang.Object, IBinder
    {
        public Binder() { }
    }

    public enum BuildVersionCodes { JellyBean = 16, Lollipop = 21, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public abstract class AsyncTask : Java.Lang.Object { }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";

        public virtual Resources Resources => Resources.System;

        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            LayoutInflaterService => new Android.Views.LayoutInflater(this),
            NotificationService => NotificationManager.Instance,
            LocationService => Android.Locations.LocationManager.Instance,
            _ => null
        };

        public virtual ComponentName StartService(Intent service) => ServiceHost.Start(service);

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => ServiceHost.BindService(service, conn, flags);

        public virtual void UnbindService(IServiceConnection conn) => ServiceHost.Unbind(conn);
    }

    public class ContextWrapper : Context { }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public Intent(string action) { Action = action; }

        internal Intent(Intent original, Type type)
        {
            Action = original.Action;
            Extras = original.Extras;
            ComponentType = type;
        }

        public string Action { get; set; }

        public Bundle Extras { get; private set; }

        internal Type ComponentType { get; }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Java.Lang.Object GetParcelableExtra(string name) => Extras != null && Extras.Values.TryGetValue(name, out var value) ? value as Java.Lang.Object : null;

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        Intent Put(string name, object value)
        {
            (Extras ??= new Bundle()).Values[name] = value;
            return this;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly string action;

        public IntentFilter(string action) { this.action = action; }

        public bool HasAction(string action) => this.action == action;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        internal static ComponentName Of(Type type) => new ComponentName(type.Namespace, type.FullName);
    }

    [Flags]
    public enum Bind { AutoCreate = 1 }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }

    /// <summary>The app's resources: ids from the generated Resource classes, files from the app's embedded resources.</summary>
    internal static class ResourceTable
    {
        static Dictionary<int, (Assembly Assembly, string Kind, string Name)> ids;

        static void Load()
        {
            ids = new Dictionary<int, (Assembly, string, string)>();
            var apps = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(n => n.Name == "AndroidStub"));
            foreach (var assembly in apps)
                foreach (var resource in assembly.GetTypes().Where(t => t.Name == "Resource" && t.IsClass))
                    foreach (var kind in resource.GetNestedTypes())
                        foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                            ids[(int)field.GetRawConstantValue()] = (assembly, kind.Name.ToLowerInvariant(), field.Name);
        }

        static (Assembly Assembly, string Kind, string Name) Find(int id)
        {
            if (ids == null || !ids.ContainsKey(id))
                Load();
            return ids.TryGetValue(id, out var entry) ? entry : throw new FileNotFoundException($"No resource with id 0x{id:x8}.");
        }

        internal static Stream Open(int id)
        {
            var (assembly, kind, name) = Find(id);
            var file = assembly.GetManifestResourceNames().FirstOrDefault(n => n.Contains("." + kind + "." + name + "."))
                ?? throw new FileNotFoundException($"No file for resource {kind}/{name}.");
            return assembly.GetManifestResourceStream(file);
        }

        internal static int Id(string kind, string name)
        {
            if (ids == null)
                Load();
            return ids.First(p => p.Value.Kind == kind && p.Value.Name == name).Key;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool LargeHeap { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }

        public string[] Categories { get; set; }
    }

    public class Application : ContextWrapper
    {
        static Application current;
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { current = this; }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        /// <summary>The running application: the last one created.</summary>
        public static Context Context => current;

        public virtual void OnCreate() { }

        public virtual void OnTerminate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Remove(callback);

        internal static void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in current?.callbacks.ToArray() ?? Array.Empty<IActivityLifecycleCallbacks>())
                call(callback);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : ContextWrapper
    {
        bool started, resumed;

        public string LocalClassName => GetType().Name;

        public ComponentName ComponentName => ComponentName.Of(GetType());

        protected virtual void OnCreate(Bundle savedInstanceState) => Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnStart() => Application.Dispatch(c => c.OnActivityStarted(this));

        protected virtual void OnResume() => Application.Dispatch(c => c.OnActivityResumed(this));

        protected virtual void OnPause() => Application.Dispatch(c => c.OnActivityPaused(this));

        protected virtual void OnStop() => Application.Dispatch(c => c.OnActivityStopped(this));

        /// <summary>As Android 12 and later do for the task's root activity (the only one here): moved to the background, not finished.</summary>
        public virtual void OnBackPressed()
        {
            PerformPause();
            PerformStop();
        }

        internal bool InFront => resumed;

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformStart()
        {
            if (started)
                return;
            started = true;
            OnStart();
        }

        internal void PerformResume()
        {
            if (resumed)
                return;
            resumed = true;
            OnResume();
        }

        internal void PerformPause()
        {
            if (!resumed)
                return;
            resumed = false;
            OnPause();
        }

        internal void PerformStop()
        {
            if (!started)
                return;
            started = false;
            OnStop();
        }
    }

    public enum StartCommandResult { Sticky = 1, NotSticky = 2 }

    [Flags]
    public enum StartCommandFlags { Retry = 2 }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate() { }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy() { }

        public void StopSelf() => ServiceHost.Stop(this);
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name) { }

        protected abstract void OnHandleIntent(Intent intent);

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            OnHandleIntent(intent);
            StopSelf();
            return StartCommandResult.NotSticky;
        }
    }

    /// <summary>The running services: one instance per class, kept while started or bound.</summary>
    internal static class ServiceHost
    {
        sealed class Record
        {
            public Service Service;
            public IBinder Binder;
            public bool Started;
            public readonly List<IServiceConnection> Connections = new List<IServiceConnection>();
        }

        static readonly Dictionary<Type, Record> running = new Dictionary<Type, Record>();
        static int startId;

        static Record Get(Type type, bool create)
        {
            if (!running.TryGetValue(type, out var record) && create)
            {
                record = new Record { Service = (Service)Activator.CreateInstance(type) };
                running[type] = record;
                record.Service.OnCreate();
            }
            return record;
        }

        internal static ComponentName Start(Intent intent)
        {
            var record = Get(intent.ComponentType, true);
            record.Started = true;
            record.Service.OnStartCommand(intent, 0, ++startId);
            return ComponentName.Of(intent.ComponentType);
        }

        /// <summary>The connection hears of the binder later, from the main loop, as on a device.</summary>
        internal static bool BindService(Intent intent, IServiceConnection conn, Bind flags)
        {
            var record = Get(intent.ComponentType, flags.HasFlag(Bind.AutoCreate));
            if (record == null)
                return false;
            if (!record.Connections.Contains(conn))
                record.Connections.Add(conn);
            var binder = record.Binder ??= record.Service.OnBind(intent);
            MainLoop.Post(() => conn.OnServiceConnected(ComponentName.Of(intent.ComponentType), binder));
            return true;
        }

        internal static void Unbind(IServiceConnection conn)
        {
            var record = running.Values.FirstOrDefault(r => r.Connections.Remove(conn));
            if (record != null && !record.Started && record.Connections.Count == 0)
                Destroy(record);
        }

        internal static void Stop(Service service)
        {
            var record = running.Values.FirstOrDefault(r => r.Service == service);
            if (record == null)
                return;
            record.Started = false;
            if (record.Connections.Count == 0)
                Destroy(record);
        }

        static void Destroy(Record record)
        {
            running.Remove(record.Service.GetType());
            record.Service.OnDestroy();
        }
    }

    public class Notification : Java.Lang.Object
    {
        public NotificationFlags Flags { get; set; }

        public int Icon { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }

        /// <summary>The title and text the status bar shows.</summary>
        public string Title { get; internal set; }

        public string Text { get; internal set; }
    }

    [Flags]
    public enum NotificationFlags { AutoCancel = 16 }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        readonly ConcurrentDictionary<int, Notification> active = new ConcurrentDictionary<int, Notification>();

        internal IReadOnlyDictionary<int, Notification> Active => active;

        public void Notify(int id, Notification notification) => active[id] = notification;

        public void CancelAll() => active.Clear();
    }

    public class PendingIntent : Java.Lang.Object
    {
        internal PendingIntent(IReadOnlyList<Intent> intents) { Intents = intents; }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(new[] { intent });

        internal IReadOnlyList<Intent> Intents { get; }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728 }

    public class TaskStackBuilder : Java.Lang.Object
    {
        readonly List<Intent> intents = new List<Intent>();

        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();

        /// <summary>The activities here declare no parent, so there is nothing to add.</summary>
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            intents.Add(nextIntent);
            return this;
        }

        public PendingIntent GetPendingIntent(int requestCode, PendingIntentFlags flags) => new PendingIntent(intents.ToArray());
    }
}
