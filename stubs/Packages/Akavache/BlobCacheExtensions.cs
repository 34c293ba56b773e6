// Stands in for Akavache's object and image extension methods: values are kept as JSON, images as downloaded bytes.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Splat;

namespace Akavache
{
    public static class BlobCacheExtensions
    {
        static readonly HttpClient http = new HttpClient();

        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, DateTimeOffset? absoluteExpiration = null) =>
            cache.Insert(key, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)), absoluteExpiration);

        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, TimeSpan expiration) =>
            cache.InsertObject(key, value, DateTimeOffset.Now + expiration);

        public static IObservable<T> GetObject<T>(this IBlobCache cache, string key) =>
            cache.Get(key).Select(data => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data)));

        public static IObservable<Unit> InvalidateObject<T>(this IBlobCache cache, string key) => cache.Invalidate(key);

        // The cached value if there is one, else the fetched value, which is then cached.
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null) =>
            Observable.Defer(() => cache.GetObject<T>(key))
                .Catch<T, KeyNotFoundException>(_ => Observable.FromAsync(fetchFunc)
                    .SelectMany(value => cache.InsertObject(key, value, absoluteExpiration).Select(__ => value)));

        // The cached value first (if any), then the fetched one, which replaces it in the cache.
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc) =>
            Observable.Defer(() => cache.GetObject<T>(key)).Catch<T, KeyNotFoundException>(_ => Observable.Empty<T>())
                .Concat(Observable.FromAsync(fetchFunc).SelectMany(value => cache.InsertObject(key, value).Select(__ => value)));

        public static IObservable<IBitmap> LoadImageFromUrl(this IBlobCache cache, string key, string url) =>
            Observable.Defer(() => cache.Get(key))
                .Catch<byte[], KeyNotFoundException>(_ => Observable.FromAsync(() => http.GetByteArrayAsync(url))
                    .SelectMany(data => cache.Insert(key, data).Select(__ => data)))
                .Select(data => (IBitmap)new BitmapData(data));

        class BitmapData : IBitmap
        {
            public BitmapData(byte[] data) => Data = data;

            public byte[] Data { get; private set; }

            public void Dispose() => Data = null;
        }
    }
}
