namespace SmartTracker.Droid
{
    /// <summary>
    /// Logs an exception that nothing caught, before the runtime ends the app.
    /// </summary>
    public class DefaultUncaughtExceptionHandler : Java.Lang.Object, Java.Lang.Thread.IUncaughtExceptionHandler
    {
        public void UncaughtException(Java.Lang.Thread t, Java.Lang.Throwable e)
        {
            App.LogService?.Error("Uncaught exception, exception=", e);
        }
    }
}
