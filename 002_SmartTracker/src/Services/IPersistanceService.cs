/*
 * Declares a store of objects under string keys, read as observables or Tasks, with optional
 * expiry, caller-supplied async fetch functions, image loading by URL and a DataChanged flag that
 * callers reset.
 */
using System;
using System.Threading.Tasks;
using Splat;

namespace SmartTracker.Services
{
    public interface IPersistanceService
    {
        bool DataChanged { get; }
        Task ClearAsync();
        void Shutdown();
        IObservable<T> GetObject<T>(string key);
        Task<T> GetObjectAsync<T>(string key) where T : class;
        IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc,
            DateTimeOffset? absoluteExpiration = null);
        Task<T> GetOrFetchObjectAsync<T>(string key, Func<Task<T>> fetchFunc,
            DateTimeOffset? absoluteExpiration = null);
        void InvalidateKey<T>(string key);
        /// <summary>
        /// Unlike GetOrFetchObject, this takes no expiration and requires T to be a reference type.
        /// </summary>
        IObservable<T> LoadAndFetchAsync<T>(string key, Func<Task<T>> fetchFunc) where T : class;
        Task<IBitmap> LoadImageOrDownloadAndSaveItAgainAsync(string url);
        Task SaveAsync<T>(string key, T value, TimeSpan? expiration = null) where T : class;
        void ResetDataChanged();
    }
}
