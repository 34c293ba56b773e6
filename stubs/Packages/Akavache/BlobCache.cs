// Stands in for Akavache's BlobCache and IBlobCache: process-wide key/value caches holding bytes with an optional expiry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Akavache
{
    public interface IBlobCache
    {
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);
        IObservable<byte[]> Get(string key);
        IObservable<Unit> Flush();
        IObservable<Unit> Invalidate(string key);
        IObservable<Unit> InvalidateAll();
        IObservable<Unit> Vacuum();
    }

    public static class BlobCache
    {
        public static string ApplicationName { get; set; }

        public static IBlobCache InMemory { get; } = new InMemoryBlobCache();

        public static IBlobCache LocalMachine { get; } = new InMemoryBlobCache();

        public static IBlobCache Secure { get; } = new InMemoryBlobCache();
    }

    public class InMemoryBlobCache : IBlobCache
    {
        readonly Dictionary<string, (byte[] Data, DateTimeOffset? Expires)> entries = new Dictionary<string, (byte[], DateTimeOffset?)>();

        // Writes happen at once, whether or not the result is subscribed to.
        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            lock (entries) entries[key] = (data, absoluteExpiration);
            return Observable.Return(Unit.Default);
        }

        public IObservable<byte[]> Get(string key)
        {
            lock (entries)
            {
                if (entries.TryGetValue(key, out var entry) && !(entry.Expires <= DateTimeOffset.Now))
                    return Observable.Return(entry.Data);
            }
            return Observable.Throw<byte[]>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
        }

        public IObservable<Unit> Flush() => Observable.Return(Unit.Default);

        public IObservable<Unit> Invalidate(string key)
        {
            lock (entries) entries.Remove(key);
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> InvalidateAll()
        {
            lock (entries) entries.Clear();
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> Vacuum()
        {
            lock (entries)
            {
                foreach (var key in entries.Where(e => e.Value.Expires <= DateTimeOffset.Now).Select(e => e.Key).ToList())
                    entries.Remove(key);
            }
            return Observable.Return(Unit.Default);
        }
    }
}
