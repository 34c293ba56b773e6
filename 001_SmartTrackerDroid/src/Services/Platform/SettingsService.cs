using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Tracker.Common.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// The settings store: group values and the secure store, each value kept as JSON in one file
    /// under the app's data folder, readable by the user alone.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private readonly object sync = new object();
        private Store store;

        public SettingsService()
        {
            Init();
        }

        /// <summary>
        /// The app's data folder: SMARTTRACKER_DATA when set, else LocalApplicationData/SmartTracker.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                var folder = System.Environment.GetEnvironmentVariable("SMARTTRACKER_DATA");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "SmartTracker")
                    : folder;
            }
        }

        private static string FilePath => Path.Combine(DataFolder, "settings.json");

        /// <summary>
        /// Loads the stored values from disk.
        /// </summary>
        public void Init()
        {
            lock (sync)
            {
                store = (File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : null) ?? new Store();
            }
        }

        public string GetValueOrDefaultForGroup(string key, string defaultValue) => Read(false, key, defaultValue);

        public T GetValueOrDefaultForGroup<T>(string key) => Read(false, key, default(T));

        public void AddOrUpdateValueForGroup(string key, string value) => Write(false, key, value);

        public void AddOrUpdateValueForGroup<T>(string key, T value) => Write(false, key, value);

        public void RemoveValueForGroup(string key) => Remove(false, key);

        public bool SecureStoreSave(string key, string data) => Write(true, key, data);

        public string SecureStoreRead(string key) => Read<string>(true, key, null);

        public bool SecureStoreSave<T>(string key, T value) => Write(true, key, value);

        public T SecureStoreRead<T>(string key) => Read(true, key, default(T));

        public bool SecureStoreRemove(string key) => Remove(true, key);

        private T Read<T>(bool secure, string key, T defaultValue)
        {
            lock (sync)
            {
                return store.Values(secure).TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<T>(json) : defaultValue;
            }
        }

        private bool Write<T>(bool secure, string key, T value)
        {
            lock (sync)
            {
                store.Values(secure)[key] = JsonConvert.SerializeObject(value);
                return Save();
            }
        }

        private bool Remove(bool secure, string key)
        {
            lock (sync)
            {
                store.Values(secure).Remove(key);
                return Save();
            }
        }

        private bool Save()
        {
            try
            {
                Directory.CreateDirectory(DataFolder);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(store));
                if (!OperatingSystem.IsWindows())
                {
                    File.SetUnixFileMode(FilePath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private class Store
        {
            public Dictionary<string, string> Group { get; set; } = new Dictionary<string, string>();

            public Dictionary<string, string> Secure { get; set; } = new Dictionary<string, string>();

            public Dictionary<string, string> Values(bool secure) => secure ? Secure : Group;
        }
    }
}
