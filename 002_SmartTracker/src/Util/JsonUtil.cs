using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SmartTracker.Util
{
	/// <summary>
	/// Both directions use the same settings. Null members are left out, and dates use a fixed
	/// millisecond format ending in "Z".
	/// </summary>
	public class JsonUtil
	{
		public static T Deserialize<T>(string json)
		{
			var settings = new JsonSerializerSettings();
			settings.NullValueHandling = NullValueHandling.Ignore;
			settings.Converters.Add(new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ" });
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		public static string Serialize<T>(T obj)
		{
			var settings = new JsonSerializerSettings();
			settings.NullValueHandling = NullValueHandling.Ignore;
			settings.Converters.Add(new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ" });
			return JsonConvert.SerializeObject(obj, settings);
		}
	}

    /// <summary>
    /// Awaiting this moves the continuation onto a task started by the given factory. When the
    /// token is already cancelled it completes at once, and GetResult throws
    /// OperationCanceledException. The task itself is started without the token, so a cancel that
    /// comes after IsCompleted still runs the continuation.
    /// </summary>
    public class OffThreadAwaitable : System.Runtime.CompilerServices.INotifyCompletion
    {
        private readonly Action<Action> perform;
        private readonly System.Threading.CancellationToken token;

        public OffThreadAwaitable(System.Threading.Tasks.TaskFactory taskFactory,
            System.Threading.Tasks.TaskCreationOptions options,
            System.Threading.CancellationToken token)
        {
            this.perform = new Action<Action>(c => taskFactory.StartNew(c,
                System.Threading.CancellationToken.None,
                options,
                taskFactory.Scheduler ?? System.Threading.Tasks.TaskScheduler.Default));
            this.token = token;
        }

        public bool IsCompleted
        {
            get { return this.token.IsCancellationRequested; }
        }

        public OffThreadAwaitable GetAwaiter()
        {
            return this;
        }

        public void GetResult()
        {
            this.token.ThrowIfCancellationRequested();
        }

        public void OnCompleted(Action continuation)
        {
            this.perform(continuation);
        }
    }

}
