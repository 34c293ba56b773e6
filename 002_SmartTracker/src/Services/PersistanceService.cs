using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Splat;
using Tracker.Common.Providers;
using Tracker.Common.Services;

namespace SmartTracker.Services
{
    /// <summary>
    /// IPersistanceService over the secure store of Tracker.Common's PersistanceProvider.
    /// DataChanged notifies its observers; it is set by every save and cleared by ResetDataChanged.
    /// </summary>
    public class PersistanceService : ReactiveObject, IPersistanceService
    {
        private readonly IPersistanceProvider persistanceProvider;
        private bool dataChanged;

        public PersistanceService() : this(CustomDependencyService.Instance.Get<IPersistanceProvider>()) { }

        public PersistanceService(IPersistanceProvider persistanceProvider)
        {
            this.persistanceProvider = persistanceProvider;
        }

        public bool DataChanged
        {
            get => dataChanged;
            private set => this.RaiseAndSetIfChanged(ref dataChanged, value);
        }

        public Task ClearAsync()
        {
            return persistanceProvider.DeleteAll();
        }

        /// <summary>
        /// The provider keeps no handle that needs closing.
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// A plain read: the fetch only fails, so a missing key ends in KeyNotFoundException.
        /// </summary>
        public IObservable<T> GetObject<T>(string key)
        {
            return persistanceProvider.GetSecureStoreOrFetchObject(key, NotFound<T>(key));
        }

        /// <summary>
        /// A plain read that gives null for a missing key.
        /// </summary>
        public Task<T> GetObjectAsync<T>(string key) where T : class
        {
            return persistanceProvider.GetSecureStoreOrFetchObjectAsync(key, NotFound<T>(key));
        }

        public IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            return persistanceProvider.GetSecureStoreOrFetchObject(key, fetchFunc, absoluteExpiration);
        }

        public async Task<T> GetOrFetchObjectAsync<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            try
            {
                return await persistanceProvider.GetSecureStoreOrFetchObject(key, fetchFunc, absoluteExpiration);
            }
            catch (KeyNotFoundException)
            {
                return default(T);
            }
        }

        public void InvalidateKey<T>(string key)
        {
            persistanceProvider.DeleteImageFromCache(key);
        }

        public IObservable<T> LoadAndFetchAsync<T>(string key, Func<Task<T>> fetchFunc) where T : class
        {
            return persistanceProvider.GetSecureStoreAndFetchObjectLatest(key, fetchFunc);
        }

        public async Task<IBitmap> LoadImageOrDownloadAndSaveItAgainAsync(string url)
        {
            return await persistanceProvider.LoadImageOrDownloadAndSaveItInSecureStoreAsync(url, url);
        }

        public async Task SaveAsync<T>(string key, T value, TimeSpan? expiration = null) where T : class
        {
            await persistanceProvider.SaveSecureStoreAsync(key, value, expiration);
            DataChanged = true;
        }

        public void ResetDataChanged()
        {
            DataChanged = false;
        }

        private static Func<Task<T>> NotFound<T>(string key)
        {
            return () => Task.FromException<T>(new KeyNotFoundException(key));
        }
    }
}
