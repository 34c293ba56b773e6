// Stands in for Akavache's BlobCache and IBlobCache: key/value caches holding bytes with an optional expiry; LocalMachine and Secure are kept in files of the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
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

        public static IBlobCache LocalMachine { get; } = new InMemoryBlobCache("blobcache-local.json");

        public static IBlobCache Secure { get; } = new InMemoryBlobCache("blobcache-secure.json");
    }

    public class InMemoryBlobCache : IBlobCache
    {
        readonly Dictionary<string, (byte[] Data, DateTimeOffset? Expires)> entries = new Dictionary<string, (byte[], DateTimeOffset?)>();
        readonly string fileName;
        string file;

        public InMemoryBlobCache() { }

        /// <summary>A cache kept in the file of that name in the app's data folder (SMARTTRACKER_DATA, else LocalApplicationData/SmartTracker), read at first use.</summary>
        internal InMemoryBlobCache(string fileName) { this.fileName = fileName; }

        void Load()
        {
            if (fileName == null || file != null)
                return;
            var folder = Environment.GetEnvironmentVariable("SMARTTRACKER_DATA");
            file = Path.Combine(string.IsNullOrEmpty(folder) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SmartTracker") : folder, fileName);
            if (File.Exists(file))
                foreach (var entry in Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, (byte[], DateTimeOffset?)>>(File.ReadAllText(file)))
                    entries[entry.Key] = entry.Value;
        }

        void Save()
        {
            if (file == null)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, Newtonsoft.Json.JsonConvert.SerializeObject(entries));
        }

        // Writes happen at once, whether or not the result is subscribed to.
        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            lock (entries)
            {
                Load();
                entries[key] = (data, absoluteExpiration);
                Save();
            }
            return Observable.Return(Unit.Default);
        }

        public IObservable<byte[]> Get(string key)
        {
            lock (entries)
            {
                Load();
                if (entries.TryGetValue(key, out var entry) && !(entry.Expires <= DateTimeOffset.Now))
                    return Observable.Return(entry.Data);
            }
            return Observable.Throw<byte[]>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
        }

        public IObservable<Unit> Flush() => Observable.Return(Unit.Default);

        public IObservable<Unit> Invalidate(string key)
        {
            lock (entries)
            {
                Load();
                entries.Remove(key);
                Save();
            }
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> InvalidateAll()
        {
            lock (entries)
            {
                Load();
                entries.Clear();
                Save();
            }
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
