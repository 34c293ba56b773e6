/*
 * Handles push notifications from Google Cloud Messaging. HubService registers the device, records
 * the registration id with an Azure notification hub, and turns each incoming message into either
 * a system notification or a push command. MyBroadcastReceiver is the receiver that the GCM client
 * library delivers intents through, and it hands them to HubService, whose callbacks run for
 * registration, messages, unregistration and errors. Register must be called first; OnRegistered
 * runs later, once GCM supplies an id.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.App;
using Android.Util;
using ByteSmith.WindowsAzure.Messaging;
using Gcm.Client;
using SmartTracker.Droid;
using SmartTracker.Enums;

namespace SmartTracker.Droid.Services.HubServices
{
    [Service(Exported = false)]
    public class HubService : GcmServiceBase
    {
        private NotificationHub notificationHub;
        /// <summary>
        /// Counts the notifications posted by this instance so each one gets its own id and none
        /// replaces an earlier one; the first id is 1.
        /// </summary>
        private int notificationId = 0;

        public string RegistrationId { get; set; }

        /// <summary>
        /// The device and manifest are checked before asking GCM for a registration; the resulting
        /// id arrives later through OnRegistered.
        /// </summary>
        public void Register()
        {
            // Check to ensure everything's setup right
            GcmClient.CheckDevice(Application.Context);
            GcmClient.CheckManifest(Application.Context);

            // Register for push notifications
            GcmClient.Register(Application.Context, "YOUR_GCM_SENDER_ID");
        }

        public void Unregister(Context context)
        {
            GcmClient.UnRegister(context);
        }

        /// <summary>
        /// The base class receives the same sender ids that MyBroadcastReceiver exposes.
        /// </summary>
        public HubService() : base(MyBroadcastReceiver.SENDER_IDS)
        {
            Log.Info(MyBroadcastReceiver.TAG, "HubService() constructor");
        }
        
        protected override void OnMessage(Context context, Intent intent)
        {
            Log.Info(MyBroadcastReceiver.TAG, "GCM Message Received!");

            var body = intent?.Extras?.GetString("msg");
            var command = intent?.Extras?.GetString(Common.DefaultInfo.PushCommandTypeParemeter);
            

            // Message text wins over a command: when both extras are present, only the
            // notification is shown. The command must be numeric, since it is parsed with
            // int.Parse and cast to PushCommandTypeEnums; non-numeric text makes the parse throw.
            if (!string.IsNullOrEmpty(body))
                CreateNotification(context, body);
            else if (!string.IsNullOrWhiteSpace(command))
            {
                App.PushCommandService.CheckAndLaunchPushCommand((PushCommandTypeEnums)int.Parse(command));
            }
        }

        /// <summary>
        /// This runs as async void, so the caller cannot await it; notifications already shown are
        /// cancelled only after both hub calls finish or fail.
        /// </summary>
        protected override async void OnRegistered(Context context, string registrationId)
        {
            Log.Verbose(MyBroadcastReceiver.TAG, "GCM Registered: " + registrationId);
            this.RegistrationId = registrationId;

            notificationHub = new NotificationHub("smarttracker", "Endpoint=sb://example-ns.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY");
            try
            {
                // Any hub registrations still tied to this registration id are replaced by a new
                // one, and failures are ignored.
                await notificationHub.UnregisterAllAsync(this.RegistrationId);
                await notificationHub.RegisterNativeAsync(this.RegistrationId);
            }
            catch (System.Exception)
            {

            }


            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
            notificationManager.CancelAll();
        }

        protected override void OnUnRegistered(Context context, string registrationId)
        {
            Log.Verbose(MyBroadcastReceiver.TAG, "GCM Unregistered: " + registrationId);
        }

        protected override void OnError(Context context, string errorId)
        {
            Log.Error(MyBroadcastReceiver.TAG, "GCM Error: " + errorId);
        }

        void CreateNotification(Context context, string message)
        {
            // Tapping the notification opens MainActivity with its declared parent activities
            // behind it on the back stack.
            var resultIntent = new Intent(this, typeof(MainActivity));
            
            var builder = new NotificationCompat.Builder(context);
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            var stackBuilder = Android.App.TaskStackBuilder.Create(Android.App.Application.Context);
            stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(SmartTracker.Droid.MainActivity)));
            // Adds the Intent to the top of the stack
            stackBuilder.AddNextIntent(resultIntent);
            // Gets a PendingIntent containing the entire back stack
            var resultPendingIntent = stackBuilder.GetPendingIntent(0, Android.App.PendingIntentFlags.UpdateCurrent);

            // The small icon reuses the login logo drawable, and auto cancel removes the
            // notification once it is tapped.
            builder
                .SetSmallIcon(SmartTracker.Droid.Resource.Drawable.login_logo)
                .SetContentTitle("SmartTracker")
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetShowWhen(true)
                .SetContentIntent(resultPendingIntent);

            Notification notification = builder.Build();
            // Assigning Flags replaces whatever flags the builder set with AutoCancel alone.
            notification.Flags = NotificationFlags.AutoCancel;

            notificationId++;
            notificationManager.Notify(notificationId, notification);
        }
    }


    /// <summary>
    /// Only senders holding the GCM intents permission can deliver to this receiver. The filters
    /// cover boot completion and GCM messages, registration callbacks and library retries.
    /// </summary>
    [BroadcastReceiver(Permission = Gcm.Client.Constants.PERMISSION_GCM_INTENTS)]
    [IntentFilter(new[] { Android.Content.Intent.ActionBootCompleted })]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE }, Categories = new[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_LIBRARY_RETRY }, Categories = new[] { "@PACKAGE_NAME@" })]
    public class MyBroadcastReceiver : GcmBroadcastReceiverBase<HubService>
    {
        // These ids are passed to HubService's base constructor.
        public static string[] SENDER_IDS = new[] { "YOUR_GCM_SENDER_ID" };

        // This log tag is shared by all of HubService's log calls.
        public const string TAG = "MyBroadcastReceiver-GCM";
        public override void OnReceive(Context context, Intent intent)
        {
            base.OnReceive(context, intent);
        }
    }
}
