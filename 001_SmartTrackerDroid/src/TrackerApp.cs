/*
 * Android application class that routes unhandled errors and activity lifecycle events into the
 * shared log service. On creation it subscribes to the app-initialized message, which triggers
 * notification registration, and hooks three error paths: managed Android exceptions, the Java
 * thread default handler and AppDomain exceptions. It also registers itself for lifecycle
 * callbacks, so each activity event is logged. Created, started and resumed events also record the
 * activity in CrossCurrentActivity, so plugins can reach the current activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using SmartTracker.Common;

namespace SmartTracker.Droid
{
    [Application(LargeHeap = true)]
    public class TrackerApp : Android.App.Application, Android.App.Application.IActivityLifecycleCallbacks
    {

        /// <summary>
        /// Xamarin uses this constructor when it wraps an existing Java-side instance of the
        /// application.
        /// </summary>
        public TrackerApp(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TrackerApp()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // subscribe to messaging center messages
            MessagingCenter.Subscribe<object>(this, CommonsSettings.MESSAGE_CENTER_APP_INITIALIZED,
                    AppInitSubscribeEvent, null);

            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
            Java.Lang.Thread.DefaultUncaughtExceptionHandler = 
                    new DefaultUncaughtExceptionHandler();

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // After this, the On* methods below receive events for every activity in the process
            // until OnTerminate unregisters them.
            RegisterActivityLifecycleCallbacks(this);
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Removing the handlers keeps the static events from calling into this disposed
            // instance.
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;

            base.Dispose(disposing);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            // The null-conditionals mean nothing is logged before LogService is set, and a null
            // activity yields empty name parts instead of throwing.
            App.LogService?.Info("Activity created: " + activity?.LocalClassName + ". " +
                    activity?.ComponentName?.ClassName);
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
            App.LogService?.Info("Activity destroyed: " + activity?.LocalClassName + ". " +
                    activity?.ComponentName?.ClassName);
        }

        public void OnActivityPaused(Activity activity)
        {
            App.LogService?.Info("Activity paused: " + activity?.LocalClassName + ". " +
                    activity?.ComponentName?.ClassName);
        }

        public void OnActivityResumed(Activity activity)
        {
            App.LogService?.Info("Activity resumed: " + activity?.LocalClassName + ". " +
                    activity?.ComponentName?.ClassName);
            // Resume runs each time an activity returns to the foreground, so the stored activity
            // follows the one most recently resumed.
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
            App.LogService?.Info("Activity save instance state: " + activity?.LocalClassName + ". " +
                    activity?.ComponentName?.ClassName);
        }

        public void OnActivityStarted(Activity activity)
        {
            App.LogService?.Info("Activity started: " + activity?.LocalClassName + ". " +
                    activity?.ComponentName?.ClassName);
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
            App.LogService?.Info("Activity stopped: " + activity?.LocalClassName + ". " +
                    activity?.ComponentName?.ClassName);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Log exception
            App.LogService?.Error(
                    $"Domain exception error, TERMINATING={e.IsTerminating}, exception={e.ExceptionObject}",
                    e.ExceptionObject as Exception);
        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            App.LogService?.Error("App UnhandledExceptionHandler error, exception=", e.Exception);
        }

        private void AppInitSubscribeEvent(object sender)
        {
            // Both arguments are passed as null.
            App.NotificationService.Register(null, null);
        }

    }
}
