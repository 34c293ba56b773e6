using System.Collections.Generic;
using System.Threading.Tasks;
using SmartTracker.Enums;
using SmartTracker.Models;

namespace SmartTracker.Services
{
    /// <summary>
    /// Service wrapping requests buffer.
    /// </summary>
    public interface IRequestsBufferService
    {
        /// <summary>
        /// Gets or sets the instance.
        /// </summary>
        LinkedList<BufferedItem> Instance { get; set; }

        /// <summary>
        /// Push to Buffer.
        /// </summary>
        /// <param name="item"><see cref="BufferedItem"/></param>
        Task SendToBuffer(BufferedItem item);

        /// <summary>
        /// Pop from Buffer.
        /// </summary>
        Task DequeueAsync();

        /// <summary>
        /// Save to cache.
        /// </summary>
        void SaveBuffer();

        /// <summary>
        /// Restore from cache.
        /// </summary>
        Task RestoreBuffer();

        /// <summary>
        /// Deletes all serialized objects.
        /// </summary>
        void DeleteAllSerializedObjects();

        /// <summary>
        /// Gets or sets the last sent.
        /// </summary>
        EventIdEnums LastSent { get; set; }

        /// <summary>
        /// Serializes the buffer.
        /// </summary>
        /// <returns></returns>
        Task SerializeBuffer();

        /// <summary>
        /// Deserializes the buffer.
        /// </summary>
        /// <returns></returns>
        Task DeserializeBuffer();

        /// <summary>
        /// Push to Buffer.
        /// Method for <see cref="EventIdEnums"/>
        /// that are signal sending only.
        /// </summary>
        /// <param name="eventId"><see cref="EventIdEnums"/></param>
        /// <returns></returns>
        Task SendToBuffer(EventIdEnums eventId);
    }
}
