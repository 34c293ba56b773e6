/*
 * Wraps two Akavache caches, an in-memory one and the encrypted Secure one, behind key-checked
 * get, save, image and delete calls. The constructor sets BlobCache.ApplicationName before reading
 * BlobCache.Secure because Akavache names its on-disk stores from it. Get methods return the
 * cached object or run fetchFunc and store its result. Save methods reject blank keys and null
 * values. DeleteAll clears the memory cache and then the secure one, and logs failures rather than
 * throwing them.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Splat;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace Tracker.Common.Providers
{
    public class PersistanceProvider:IPersistanceProvider
    {
        private readonly ILogService logService;
        /// <summary>
        /// Persistent encrypted cache used by every Secure* method and by the image and delete
        /// methods.
        /// </summary>
        private readonly IBlobCache secureBlobCache;
        /// <summary>
        /// Lives only as long as the process, so its entries are gone after the app restarts.
        /// </summary>
        private readonly IBlobCache memoryBlobCache;

        public PersistanceProvider()
        {
            // Resolved once here, so an ILogService implementation has to be registered with
            // DependencyService before this provider is created.
            logService = DependencyService.Get<ILogService>();

            BlobCache.ApplicationName = AppInfo.AppName;

            memoryBlobCache = BlobCache.InMemory;
            secureBlobCache = BlobCache.Secure;
            
        }

        /// <summary>
        /// Returns the memory-cached value for key, or awaits fetchFunc and stores its result under
        /// key with the optional absolute expiry. A KeyNotFoundException becomes default(T), for
        /// example null for a class or 0 for an int.
        /// </summary>
        public async Task<T> GetMemoryStoreOrFetchObjectAsync<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new InvalidOperationException("key cannot be null or white space.");
            }
            try
            {
                return await memoryBlobCache.GetOrFetchObject(key, fetchFunc, absoluteExpiration);
            }
            catch (KeyNotFoundException ex)
            {
                logService.Info($"key not found: {ex.Message}.");
                return default(T);
            }
        }

        public async Task SaveMemoryStoreAsync<T>(string key, T value, TimeSpan? expiration = null)
            where T : class
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new InvalidOperationException("key cannot be null or white space.");
            }

            if (value == null)
            {
                throw new InvalidOperationException("value cannot be null.");
            }

            // Expiration here is relative to save time, unlike the absolute DateTimeOffset the get
            // methods take. For example, TimeSpan.FromMinutes(5) expires the entry five minutes
            // after saving, and null stores it with no expiry.
            if (expiration != null)
            {
                await memoryBlobCache.InsertObject(key,value, expiration.Value);
            }
            else
            {
                await memoryBlobCache.InsertObject(key, value);
            }
        }

        /// <summary>
        /// Hands back the observable itself, so the lookup and fetch run only when a caller
        /// subscribes to it or awaits it.
        /// </summary>
        public IObservable<T> GetSecureStoreOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new InvalidOperationException("key cannot be null or white space.");
            }
            try
            {
                return secureBlobCache.GetOrFetchObject(key, fetchFunc, absoluteExpiration);
            }
            catch (KeyNotFoundException ex)
            {
                logService.Info($"key not found: {ex.Message}.");
                return null;
            }
        }

        public async Task<T> GetSecureStoreOrFetchObjectAsync<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)where T: class
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new InvalidOperationException("key cannot be null or white space.");
            }
            try
            {
                return await secureBlobCache.GetOrFetchObject(key, fetchFunc, absoluteExpiration);
            }
            catch (KeyNotFoundException ex)
            {
                logService.Info($"key not found: {ex.Message}.");
                return default(T);
            }
        }

        /// <summary>
        /// GetAndFetchLatest can emit twice: first the cached value if one exists, then the freshly
        /// fetched value once it is stored.
        /// </summary>
        public IObservable<T> GetSecureStoreAndFetchObjectLatest<T>(string key, Func<Task<T>> fetchFunc)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new InvalidOperationException("key cannot be null or white space.");
            }
            try
            {
                return secureBlobCache.GetAndFetchLatest(key, fetchFunc);
            }
            catch (KeyNotFoundException ex)
            {
                logService.Info($"key not found: {ex.Message}.");
                return null;
            }
        }

        public async Task SaveSecureStoreAsync<T>(string key, T value, TimeSpan? expiration = null)
            where T : class
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new InvalidOperationException("key cannot be null or white space.");
            }

            if (value == null)
            {
                throw new InvalidOperationException("value cannot be null.");
            }

            if (expiration != null)
            {
                await secureBlobCache.InsertObject(key, value, expiration.Value);
            }
            else
            {
                await secureBlobCache.InsertObject(key, value);
            }
        }

        /// <summary>
        /// Only url is validated and key is passed through. LoadImageFromUrl returns the bitmap
        /// cached under key, or downloads it from url and caches it.
        /// </summary>
        public IObservable<IBitmap> LoadImageOrDownloadAndSaveItInSecureStoreAsync(string key, string url)
        {
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                throw new InvalidOperationException("url is not well formed");
            }
            logService.Info($"Loading Image. Key:{key}. URL:{url}.");

            return secureBlobCache.LoadImageFromUrl(key, url);
        }

        public async Task DeleteImageFromCache(string key)
        {
            // Flushing first commits pending writes before the key is invalidated. Vacuum then
            // purges expired entries from the store.
            await secureBlobCache.Flush();
            await secureBlobCache.Invalidate(key);
            await secureBlobCache.Vacuum();
        }

        public async Task DeleteAll()
        {
            // Each call catches and logs its own errors, so a failure on the memory cache still
            // lets the secure cache be cleared.
            await DeleteAllFromBlobCache(memoryBlobCache);
            await DeleteAllFromBlobCache(secureBlobCache);
        }

        private async Task DeleteAllFromBlobCache(IBlobCache blobCache)
        {
            try
            {
                await blobCache.Flush();
                await blobCache.InvalidateAll();
                await blobCache.Vacuum();
                // The second Flush makes the emptied state persist before the method returns.
                await blobCache.Flush();
            }
            catch(Exception ex)
            {
                logService.Error("Error removing database",ex);
            }
        }
    }
}
