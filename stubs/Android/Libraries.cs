// Stand-ins for the libraries 001 uses over Android: Android.Support (v4 LocalBroadcastManager, v7 NotificationCompat), Gcm.Client, the notification hub client (ByteSmith.WindowsAzure.Messaging), Plugin.CurrentActivity, Xamarin.Android.Net.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Support.V4.Content
{
    /// <summary>Broadcasts inside the app: each goes, from the main loop, to the receivers registered for its action.</summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public static LocalBroadcastManager GetInstance(Context context) => instance;

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => receivers.Add((receiver, filter));

        public void UnregisterReceiver(BroadcastReceiver receiver) => receivers.RemoveAll(r => r.Receiver == receiver);

        public bool SendBroadcast(Intent intent)
        {
            var targets = receivers.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            foreach (var receiver in targets)
                MainLoop.Post(() => receiver.OnReceive(Application.Context, intent));
            return targets.Count > 0;
        }
    }
}

namespace Android.Support.V7.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder SetSmallIcon(int icon)
            {
                notification.Icon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.Flags = autoCancel ? notification.Flags | NotificationFlags.AutoCancel : notification.Flags & ~NotificationFlags.AutoCancel;
                return this;
            }

            /// <summary>The stand-in's status bar shows no times.</summary>
            public Builder SetShowWhen(bool show) => this;

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build() => notification;
        }
    }
}

namespace Gcm.Client
{
    public static class Constants
    {
        public const string PERMISSION_GCM_INTENTS = "com.google.android.c2dm.permission.SEND";
        public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
        public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
        public const string INTENT_FROM_GCM_LIBRARY_RETRY = "com.google.android.gcm.intent.RETRY";
        public const string EXTRA_REGISTRATION_ID = "registration_id";
        public const string EXTRA_UNREGISTERED = "unregistered";
        public const string EXTRA_ERROR = "error";
    }

    /// <summary>The device's messaging service answers (re)registration with the registration broadcast, with an id made here.</summary>
    public static class GcmClient
    {
        public static void CheckDevice(Context context) { }

        public static void CheckManifest(Context context) { }

        public static void Register(Context context, params string[] senderIds) =>
            Answer(new Intent(Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK).PutExtra(Constants.EXTRA_REGISTRATION_ID, Guid.NewGuid().ToString("N")));

        public static void UnRegister(Context context) =>
            Answer(new Intent(Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK).PutExtra(Constants.EXTRA_UNREGISTERED, context?.GetType().Namespace ?? ""));

        static void Answer(Intent intent) => MainLoop.Post(() => AndroidDevice.SendBroadcast(intent));
    }

    public abstract class GcmServiceBase : IntentService
    {
        protected GcmServiceBase(params string[] senderIds) : base("GCMIntentService") { }

        protected abstract void OnMessage(Context context, Intent intent);

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnUnRegistered(Context context, string registrationId);

        protected abstract void OnError(Context context, string errorId);

        protected override void OnHandleIntent(Intent intent)
        {
            if (intent.Action == Constants.INTENT_FROM_GCM_MESSAGE)
                OnMessage(this, intent);
            else if (intent.Action != Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK)
                return;
            else if (intent.Extras?.GetString(Constants.EXTRA_ERROR) is string error)
                OnError(this, error);
            else if (intent.Extras?.GetString(Constants.EXTRA_UNREGISTERED) is string unregistered)
                OnUnRegistered(this, unregistered);
            else
                OnRegistered(this, intent.Extras?.GetString(Constants.EXTRA_REGISTRATION_ID));
        }
    }

    /// <summary>Hands each intent it receives to the service.</summary>
    public abstract class GcmBroadcastReceiverBase<TIntentService> : BroadcastReceiver where TIntentService : GcmServiceBase
    {
        public override void OnReceive(Context context, Intent intent) => context.StartService(new Intent(intent, typeof(TIntentService)));
    }
}

namespace ByteSmith.WindowsAzure.Messaging
{
    /// <summary>The hub is out of reach of this device: it keeps the registration ids made on it, in memory.</summary>
    public class NotificationHub
    {
        static readonly HashSet<string> registrations = new HashSet<string>();

        public NotificationHub(string notificationHubPath, string connectionString) { }

        /// <summary>The registration ids the hub would push to.</summary>
        public static IReadOnlyCollection<string> Registrations
        {
            get { lock (registrations) return registrations.ToList(); }
        }

        public Task UnregisterAllAsync(string registrationId)
        {
            lock (registrations) registrations.Remove(registrationId);
            return Task.CompletedTask;
        }

        public Task RegisterNativeAsync(string registrationId)
        {
            lock (registrations) registrations.Add(registrationId);
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        sealed class CurrentActivity : ICurrentActivity
        {
            public Activity Activity { get; set; }
        }
    }
}

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler { }
}
