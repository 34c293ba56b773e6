namespace Tracker.Common.Services
{
    /// <summary>
    /// Used to save configuration in storage.
    /// </summary>
    /// <remarks>Yuo can use this methods for Localy saving and persiting some setting to Cache or to Local device memory.
    /// 
    /// <para>Save settings to cache or local storage memory where it can be destroyed when Key/pair pair is not found or usage than expected.</para>
    /// For permanently saving Key/pair without destroying it use https://github.com/xamarin/Xamarin.Essentials#preferences
    /// </remarks>
    public interface ISettingsService
    {
        /// <summary>
        /// Call before using any other member of this service.
        /// </summary>
        void Init();

        #region Plain test save /get methods

        /// <summary>
        /// Returns defaultValue when the key is not stored.
        /// </summary>
        string GetValueOrDefaultForGroup(string key, string defaultValue);

        T GetValueOrDefaultForGroup<T>(string key);

        /// <summary>
        /// Adds the value for the key, or replaces the value already stored under it.
        /// </summary>
        void AddOrUpdateValueForGroup(string key, string value);

        void AddOrUpdateValueForGroup<T>(string key, T value);

        void RemoveValueForGroup(string key);

        #endregion

        #region Methods for Serialiazation and Encription

        /// <summary>
        /// Stores the data under the key in secure storage; the result reports whether the save
        /// succeeded.
        /// </summary>
        bool SecureStoreSave(string key, string data);

        /// <summary>
        /// Reads the string stored under the key in secure storage.
        /// </summary>
        string SecureStoreRead(string key);

        /// <summary>
        /// Serializes the value before storing it securely; the result reports success.
        /// </summary>
        bool SecureStoreSave<T>(string key, T value);

        /// <summary>
        /// Reads the stored value back and deserializes it to T.
        /// </summary>
        T SecureStoreRead<T>(string key);

        /// <summary>
        /// Deletes the key from secure storage; the result reports whether it succeeded.
        /// </summary>
        bool SecureStoreRemove(string key);
        #endregion
    }
}
