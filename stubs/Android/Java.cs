// Stand-in for Xamarin.Android's Java bridge: Java.Lang and Android.Runtime as 001 calls them.
using System;
using System.Runtime.ExceptionServices;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public class Throwable : Exception
    {
        public Throwable(string message, Exception cause) : base(message, cause) { }
    }

    public class Thread : Object
    {
        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }

        public interface IUncaughtExceptionHandler
        {
            void UncaughtException(Thread t, Throwable e);
        }
    }

    public class Class : Object
    {
        Class(Type type) { Type = type; }

        internal Type Type { get; }

        public static Class FromType(Type type) => new Class(type);
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception) { Exception = exception; }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        // An exception that reaches the main loop goes to the raisers; left unhandled it goes to the
        // thread's handler and the app ends, as on a device.
        internal static void RaiseThrowable(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            if (args.Handled)
                return;
            Java.Lang.Thread.DefaultUncaughtExceptionHandler?.UncaughtException(new Java.Lang.Thread(), new Java.Lang.Throwable(e.Message, e));
            ExceptionDispatchInfo.Capture(e).Throw();
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}
