using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ReactiveUI;
using SmartTracker.Enums;
using SmartTracker.Models;

namespace SmartTracker.Services
{
    /// <summary>
    /// IRequestsBufferService over the static RequestsBuffer. Instance and LastSent are set by
    /// RequestsBuffer and notify their observers.
    /// </summary>
    public class RequestsBufferService : ReactiveObject, IRequestsBufferService
    {
        private LinkedList<BufferedItem> instance = new LinkedList<BufferedItem>();
        private EventIdEnums lastSent;

        public LinkedList<BufferedItem> Instance
        {
            get => instance;
            set => this.RaiseAndSetIfChanged(ref instance, value);
        }

        public EventIdEnums LastSent
        {
            get => lastSent;
            set => this.RaiseAndSetIfChanged(ref lastSent, value);
        }

        public Task SendToBuffer(BufferedItem item)
        {
            return RequestsBuffer.SendToBuffer(item);
        }

        /// <summary>
        /// Buffers the event as App builds it now, as CameraCaptureService does.
        /// </summary>
        public Task SendToBuffer(EventIdEnums eventId)
        {
            return RequestsBuffer.SendToBuffer(new BufferedItem
            {
                EventMessage = App.CreateEventMessage(eventId),
                // RequestsBuffer sends a log file only when a name is set; PrepareLog reads the log itself.
                ImageName = eventId == EventIdEnums.LogFile ? App.LogService?.FilePath ?? string.Empty : null
            });
        }

        public Task DequeueAsync()
        {
            return RequestsBuffer.DequeueAsync();
        }

        public void SaveBuffer()
        {
            RequestsBuffer.SaveBuffer();
        }

        public Task RestoreBuffer()
        {
            return RequestsBuffer.RestoreBuffer();
        }

        public Task SerializeBuffer()
        {
            return RequestsBuffer.SerializeBuffer();
        }

        public Task DeserializeBuffer()
        {
            return RequestsBuffer.DeserializeBuffer();
        }

        /// <summary>
        /// Deletes the saved buffer files, kept under LocalApplicationData as RequestsBuffer keeps them.
        /// </summary>
        public void DeleteAllSerializedObjects()
        {
            var folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), RequestsBuffer.FolderName);
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder))
                {
                    File.Delete(file);
                }
            }
        }
    }
}
