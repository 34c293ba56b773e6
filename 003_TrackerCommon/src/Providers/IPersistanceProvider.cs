using Akavache;
using Newtonsoft.Json;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace Tracker.Common.Providers
{
    /// <summary>
    /// Caching contract built on Akavache. The in-memory store holds quick, short-lived data. The
    /// secure store holds server data, and items in it can carry an expiration. Methods that end in
    /// Async return a Task. The others return observables, which may emit more than once;
    /// GetSecureStoreAndFetchObjectLatest first yields the cached value and then the fetched one.
    /// Save methods limit T to reference types. Keys come from the Keys class, some of them built
    /// as a prefix plus an id. LoadImageOrDownloadAndSaveItInSecureStoreAsync uses the cached
    /// bitmap when present and otherwise downloads the URL, storing the result under the key.
    /// </summary>
    public interface IPersistanceProvider
    {
        /// <summary>
        /// Gets an object from or fetch it from IMemoryBlobCache. This method is designed for
        /// quick internet access caches with optional expiration dates
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="key">Key.</param>
        /// <param name="fetchFunc">Fetch func.</param>
        /// <param name="absoluteExpiration">Absolute expiration.</param>
        /// <typeparam name="T">The type parameter.</typeparam>
        Task<T> GetMemoryStoreOrFetchObjectAsync<T>(string key,
                Func<Task<T>> fetchFunc,
                DateTimeOffset? absoluteExpiration = null);

        /// <summary>
        /// Save a object async in memory
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="expiration">Expiration.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        Task SaveMemoryStoreAsync<T>(string key, T value, TimeSpan? expiration = null) where T : class;

        /// <summary>
        /// Gets an object from or fetch it from ISecureBlobCache. This is server-driven data
        /// (i.e. API data)
        /// </summary>
        /// <returns>The store or fetch object.</returns>
        /// <param name="key">Key.</param>
        /// <param name="fetchFunc">Fetch func.</param>
        /// <param name="absoluteExpiration">Absolute expiration.</param>
        /// <typeparam name="T">The type parameter.</typeparam>
        IObservable<T> GetSecureStoreOrFetchObject<T>(string key,
                Func<Task<T>> fetchFunc,
                DateTimeOffset? absoluteExpiration = null);

        /// <summary>
        /// Gets an object from or fetch it from ISecureBlobCache. This is server-driven data
        /// (i.e. API data)
        /// </summary>
        /// <returns>The store or fetch object async.</returns>
        /// <param name="key">Key.</param>
        /// <param name="fetchFunc">Fetch func.</param>
        /// <param name="absoluteExpiration">Absolute expiration.</param>
        /// <typeparam name="T">The type parameter.</typeparam>
        Task<T> GetSecureStoreOrFetchObjectAsync<T>(string key,
                Func<Task<T>> fetchFunc,
                DateTimeOffset? absoluteExpiration = null) where T : class;

        /// <summary>
        /// Gets the object from ISecureBlobCache and subsequently fetches latest from network unlike
        /// GetAndFetchLatest which retrieves from the network regardless
        /// </summary>
        /// <returns>The secure store and fetch object latest.</returns>
        /// <param name="key">Key.</param>
        /// <param name="fetchFunc">Fetch func.</param>
        /// <typeparam name="T">The type parameter.</typeparam>
        IObservable<T> GetSecureStoreAndFetchObjectLatest<T>(string key,
                Func<Task<T>> fetchFunc);

        /// <summary>
        /// Save a object async in secure memory
        /// </summary>
        /// <returns>The secure store async.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="expiration">Expiration.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        Task SaveSecureStoreAsync<T>(string key, T value, TimeSpan? expiration = null) where T : class;

        /// <summary>
        /// Loads the image. If the image is not found in the BitMap Cache, it is fetched from the
        /// network
        /// </summary>
        /// <returns>The image or download and save it in secure store async.</returns>
        /// <param name="key">Key.</param>
        /// <param name="url">URL.</param>
        IObservable<Splat.IBitmap> LoadImageOrDownloadAndSaveItInSecureStoreAsync(string key, string url);

        /// <summary>
        /// Deletes an Image from secure Cache
        /// </summary>
        /// <returns>The image from cache.</returns>
        /// <param name="key">Key.</param>
        Task DeleteImageFromCache(string key);

        /// <summary>
        /// Clears every cached entry, so later reads will fetch again.
        /// </summary>
        Task DeleteAll();
    }
}
