/*
 * Keeps outgoing tracker events in a static linked list and sends them to the web API, keeping
 * them for a later attempt when sending fails or there is no connection. SendToBuffer tries a new
 * event at once and falls back to AddToBuffer. DequeueAsync takes the head of the list, sends it
 * through ServiceResolverAsync and queues it again on failure. TryResendItems repeats DequeueAsync
 * when a connection message arrives or after a restore. Each change to the list is made under
 * lockRequestsBuffer and copied into requestsBufferService.Instance. SerializeBuffer and
 * DeserializeBuffer save the list to JSON files and load it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Helpers.TaskHelpers;
using SmartTracker.Helpers.FileHelpers;
using Tracker.Common.Services;
using Tracker.Common.Common;
using SmartTracker.Models;
using Xamarin.Forms;
using Tracker.Common.Providers.WebApi;
using SmartTracker.Exceptions;

namespace SmartTracker.Services
{
    /// <summary>
    /// Used only through static members; the private constructor keeps it from being instantiated.
    /// </summary>
    public sealed class RequestsBuffer
    {
        /// <summary>
        /// Resolved once in the static constructor; every member that logs, sends or persists goes
        /// through these fields.
        /// </summary>
        private static ILogService logService;
        private static IWebApiProvider webApiProvider;
        private static IRequestsBufferService requestsBufferService;
        private static IUserWarningExceptionService userWarningException;
        private static IPersistanceService persistanceService;

        /// <summary>
        /// Pending queue, head first. AddToBuffer, InsertPanic and DequeueAsync change it under
        /// lockRequestsBuffer and hand requestsBufferService a new LinkedList copied from it. The
        /// Instance setter replaces it without the lock and without that copy.
        /// </summary>
        private static LinkedList<BufferedItem> instance = new LinkedList<BufferedItem>();
        /// <summary>
        /// Resolved from the DependencyService on the first resize, not when the type loads.
        /// </summary>
        private static Lazy<IImageResizer> imageResizer = new Lazy<IImageResizer>(() => DependencyService.Get<IImageResizer>());
        /// <summary>
        /// Static and shared: holds the item DequeueAsync took last until the next dequeue
        /// overwrites it.
        /// </summary>
        private static BufferedItem first = null;

        /// <summary>
        /// Built on first use over a scheduler created with a concurrency of 1. PublicationOnly
        /// lets racing threads each build a factory, but only the first one stored is kept.
        /// </summary>
        private static readonly Lazy<TaskFactory> limitedTaskFactory = new Lazy<TaskFactory>(
            () => new TaskFactory(DependencyService.Get<ILimitedConcurrencySchedulerFactory>().Create(1)),
            LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Runs before the class is first used. Besides resolving the services, it subscribes with
        /// the FolderName string as the subscriber, so each connection-available message starts a
        /// drain of the queue.
        /// </summary>
        static RequestsBuffer()
        {
            logService = Tracker.Common.Services.CustomDependencyService.Instance.Get<ILogService>();
            webApiProvider = Tracker.Common.Services.CustomDependencyService.Instance.Get<IWebApiProvider>();
            requestsBufferService = Tracker.Common.Services.CustomDependencyService.Instance.Get<IRequestsBufferService>();
            userWarningException = Tracker.Common.Services.CustomDependencyService.Instance.Get<IUserWarningExceptionService>();
            persistanceService = Tracker.Common.Services.CustomDependencyService.Instance.Get<IPersistanceService>();

            MessagingCenter.Subscribe<object>(RequestsBuffer.FolderName, CommonsSettings.MESSAGE_CENTER_CONNECTION_IS_AVAILABLE,
                async (sender) =>
                {
                    // The publisher does not wait for this drain. TryResendItems skips it when its
                    // deqLocker flag shows a drain already running.
                    await TryResendItems();
                }
            );
        }

        private RequestsBuffer()
        {

        }

        /// <summary>
        /// Name of the folder under local application data that holds the saved queue; the static
        /// constructor also uses it as the subscriber key.
        /// </summary>
        public static string FolderName
        {
            get
            {
                return "SerializedBuffer";
            }
        }

        public static LinkedList<BufferedItem> Instance
        {
            get => instance;
            set => instance = value;
        }
        
        #region Resend

        /// <summary>
        /// Guards the reads and changes of instance made in this class.
        /// </summary>
        static object lockRequestsBuffer = new object();

        /// <summary>
        /// Entry point for a new event. Items without an EventMessage are dropped without a log
        /// entry. Exceptions are logged at Info level and not rethrown, so callers never see a
        /// failure.
        /// </summary>
        public static async Task SendToBuffer(BufferedItem item)
        {
            try
            {               
                if (item.EventMessage != null)
                {
                    await SendToBufferEventMessage(item);
                }
            }
            catch (Exception e)
            {
                logService.Info("Error in RequestBuffer.SendToBuffer", e);
            }
        }

        /// <summary>
        /// True while TryResendItems is draining. DequeueAsync does not check it.
        /// </summary>
        static bool deqLocker = false;
        /// <summary>
        /// Sends one item: it takes the head of the queue, sends it, and on failure puts it back
        /// through AddToBuffer. When disconnected or when the queue is empty, it only sets the
        /// status.
        /// </summary>
        public static async Task DequeueAsync()
        {
            if (App.Connection.IsConnected)
            {
                // Setting the status first means an empty queue ends with this status. DataNotSent
                // maps to the same string for any event id, so Position here has no effect.
                UpdateStatus(StatusEnums.DataNotSent, EventIdEnums.Position);

                // The item is removed before the send, so a failed send leaves nothing at the
                // head; the failure branch must add it back explicitly.
                lock (lockRequestsBuffer)
                {
                    first = instance.FirstOrDefault();
                }

                if (first != null)
                {
                    lock (lockRequestsBuffer)
                    {
                        instance.Remove(first);
                        requestsBufferService.Instance = new LinkedList<BufferedItem>(instance);
                    }
                }
                else
                {
                    return;
                }

                // AddToBuffer refuses items without an EventMessage, so items it queued have one.
                EventIdEnums eventId = first.EventMessage.EventID;

                UpdateStatus(StatusEnums.Sending, eventId);
                
                // ServiceResolverAsync reports failures as false instead of throwing.
                if (await ServiceResolverAsync(first))
                {
                    if (eventId == EventIdEnums.Photo)
                    {
                        // After ResizeImage, ImageName points at the resized copy, so this deletes
                        // that copy.
                        FileHelper.DeleteFile(first.ImageName);
                    }

                    UpdateStatus(StatusEnums.DataSent, eventId);
                    logService.Info($"{eventId} {Statuses.SentToService}");
                }
                else
                {
                    UpdateStatus(StatusEnums.FailedToSentData, eventId);

                    // For a photo without a file name, ServiceResolverAsync has no send to await
                    // and returns false every time. Such an item is logged and dropped instead of
                    // being queued again.
                    if (first.EventMessage.EventID == EventIdEnums.Photo && string.IsNullOrWhiteSpace(first.ImageName))
                    {
                        logService.Error($"incorrect request was removed from buffer: {first.EventMessage}, imageName: {first.ImageName}");
                    }
                    else
                    {
                        try
                        {
                            // Queued again at the tail, or after the last panic for a panic, so
                            // one failing item does not block the items behind it.
                            AddToBuffer(first);
                        }
                        catch (Exception e)
                        {
                            logService.Error("response error", e);
                        }
                    }
                }
            }
            else
            {
                UpdateStatus(StatusEnums.DataNotSent, EventIdEnums.Position);
            }
        }

        /// <summary>
        /// When StatusResolver returns null for an unmapped pair, such as Sending with
        /// ActivityChanged, the previous Settings.Status stays. No caller here uses the returned
        /// string.
        /// </summary>
        private static string UpdateStatus(StatusEnums statusId, EventIdEnums eventId)
        {
            var status = StatusResolver(statusId, eventId);

            Settings.Status = status ?? Settings.Status;

            return status;
        }

        /// <summary>
        /// Chooses the send by event type and reports success as a bool. Event ids with no case
        /// return true without sending, so DequeueAsync treats them as sent and drops them. Send
        /// errors are registered with the user-warning service. Errors raised before the send, such
        /// as an unreadable photo or log, are logged. Both give false.
        /// </summary>
        private static async Task<bool> ServiceResolverAsync(BufferedItem item)
        {
            try
            {
                if (item.EventMessage == null)
                {
                    return false;
                }

                Task task = null;

                EventIdEnums eventId = item.EventMessage.EventID;

                switch (eventId)
                {
                    #region messages

                    case EventIdEnums.Position:
                    case EventIdEnums.Panic:
                    case EventIdEnums.KeepAlive:
                    case EventIdEnums.CheckIn:
                    case EventIdEnums.PositionRequest:
                        // CheckIn and PositionRequest only add a log line with the device
                        // location; the message itself is sent unchanged.
                        if (item.EventMessage.EventID == EventIdEnums.CheckIn)
                        {
                            logService.Info($"{EventIdEnums.CheckIn} {EventIdEnums.Position} obtain from device: {CurrentGeoposition.CurrentStaticLocation.ToString()}");
                        }
                        if (item.EventMessage.EventID == EventIdEnums.PositionRequest)
                        {
                            logService.Info($"{EventIdEnums.PositionRequest} {EventIdEnums.Position} obtain from device: {CurrentGeoposition.CurrentStaticLocation.ToString()}");
                        }
                        task = webApiProvider.ApiDeviceEvents.SendMessage(item.EventMessage);
                        break;

                    #endregion

                    #region Photo

                    case EventIdEnums.Photo:
                        // With a blank ImageName the task stays null. Awaiting null throws below,
                        // so the item counts as failed.
                        if (!string.IsNullOrWhiteSpace(item.ImageName))
                        {
                            // Resizing is done at most once per item, because the ImageResized
                            // flag stays on the same item object when it is queued again.
                            var resizedItem = await ResizeImage(item);
                            task = webApiProvider.ApiDeviceEvents.SendMessage(PrepareImage(resizedItem));
                        }

                        break;

                    #endregion

                    #region Message
                    case EventIdEnums.Message:
                        task = webApiProvider.ApiDeviceEvents.SendMessage(item.EventMessage);
                        break;
                    #endregion

                    #region LogFile

                    case EventIdEnums.LogFile:
                        // ImageName only decides whether to send. The payload is the whole current
                        // log from PrepareLog, not the named file, and a PrepareLog failure
                        // reaches the outer catch.
                        if (item.ImageName != null)
                        {
                            task = webApiProvider.ApiDeviceEvents.SendMessage(PrepareLog(item.EventMessage));
                        }

                        break;

                    #endregion

                    #region device events

                    case EventIdEnums.ActivityChanged:
                    case EventIdEnums.LocationProviderChanged:
                    case EventIdEnums.AppStatusChanged:
                    case EventIdEnums.Connected:
                    case EventIdEnums.Disconnected:
                    case EventIdEnums.MapViewOn:
                    case EventIdEnums.MapViewOff:
                    case EventIdEnums.ChargeOn:
                    case EventIdEnums.ChargeOff:
                        task = webApiProvider.ApiDeviceEvents.SendMessage(item.EventMessage);
                        break;

                    #endregion         

                    // Unlisted event ids count as sent.
                    default:
                        return true;
                }
                try
                {
                    await task;
                    if (eventId == EventIdEnums.LogFile)
                    {
                        // The log is restarted only after a successful upload, so a failed upload
                        // keeps its content for the next attempt.
                        logService.RestartLog();
                    }

                    requestsBufferService.LastSent = item.EventMessage.EventID;
                    return true;
                }
                catch (Exception ex)
                {
                    // The error goes to the user-warning service instead of the log.
                    userWarningException.RegisterException(ex.Message, ex);
                    return false;
                }
            }
            catch (Exception ex)
            {
                logService.Info("ServiceResolverAsync failed.", ex);
                return false;
            }
        }

        /// <summary>
        /// Maps a status and an event to a display string, or null when the pair has no mapping.
        /// For example, Sending with Position gives SendingPeriodicReport, while DataSent with
        /// ActivityChanged breaks out and returns null. PositionRequest shares CheckIn's strings.
        /// </summary>
        private static string StatusResolver(StatusEnums statusId, EventIdEnums eventId)
        {
            switch (statusId)
            {
                case StatusEnums.DataSent:
                    {
                        if (eventId == EventIdEnums.KeepAlive || eventId == EventIdEnums.Position || eventId == EventIdEnums.Message)
                        {
                            return Statuses.DataSent;
                        }
                        else if (eventId == EventIdEnums.Panic)
                        {
                            return Statuses.PanicSent;
                        }
                        else if (eventId == EventIdEnums.CheckIn)
                        {
                            return Statuses.CheckInSent;
                        }
                        else if (eventId == EventIdEnums.PositionRequest)
                        {
                            return Statuses.CheckInSent;
                        }
                        else if (eventId == EventIdEnums.Photo)
                        {
                            return Statuses.PhotoSent;
                        }
                        else if (eventId == EventIdEnums.LogFile)
                        {
                            return Statuses.LogFileSent;
                        }

                        break;
                    }
                case StatusEnums.Sending:
                    {
                        if (eventId == EventIdEnums.KeepAlive)
                        {
                            return Statuses.SendingKeepAlive;
                        }
                        else if (eventId == EventIdEnums.Position)
                        {
                            return Statuses.SendingPeriodicReport;
                        }
                        else if (eventId == EventIdEnums.Panic)
                        {
                            return Statuses.SendingPanic;
                        }
                        else if (eventId == EventIdEnums.CheckIn)
                        {
                            return Statuses.SendingCheckIn;
                        }
                        else if (eventId == EventIdEnums.PositionRequest)
                        {
                            return Statuses.SendingCheckIn;
                        }
                        else if (eventId == EventIdEnums.Photo)
                        {
                            return Statuses.SendingPhoto;
                        }
                        else if (eventId == EventIdEnums.LogFile)
                        {
                            return Statuses.SendingLogFile;
                        }

                        break;
                    }

                // The event id is ignored for this status.
                case StatusEnums.DataNotSent:
                    {
                        return Statuses.DataNotSent;
                    }

                case StatusEnums.FailedToSentData:
                    {
                        if (eventId == EventIdEnums.KeepAlive ||
                            eventId == EventIdEnums.Position ||
                            eventId == EventIdEnums.Panic ||
                            eventId == EventIdEnums.CheckIn ||
                            eventId == EventIdEnums.PositionRequest ||
                            eventId == EventIdEnums.Message)
                        {
                            return Statuses.FailedToSendData;
                        }
                        else if (eventId == EventIdEnums.Photo)
                        {
                            return Statuses.FailedToSendPhoto;
                        }
                        else if (eventId == EventIdEnums.LogFile)
                        {
                            return Statuses.FailedToSendLogFile;
                        }

                        break;
                    }
            }

            return null;
        }

        /// <summary>
        /// Writes the resized copy next to the original, with "-resized" before the extension
        /// (/x/a.jpg becomes /x/a-resized.jpg), and points ImageName at it. When the resize throws,
        /// ImageName and ImageResized stay as they were, so the original goes out and the next
        /// attempt resizes again. A blank name is still marked as resized.
        /// </summary>
        private static async Task<BufferedItem> ResizeImage(BufferedItem item)
        {
            try
            {
                if (item.ImageResized)
                {
                    return item;
                }

                if (!string.IsNullOrWhiteSpace(item.ImageName))
                {
                    item.ImageName = await imageResizer.Value.Resize(item.ImageName,
                        Path.Combine(Path.GetDirectoryName(item.ImageName), $"{Path.GetFileNameWithoutExtension(item.ImageName)}-resized{Path.GetExtension(item.ImageName)}"));
                }

                item.ImageResized = true;
            }
            catch (Exception e)
            {
                App.LogService.Info("Error resizing image " + item.ImageName + ".", e);
            }
            return item;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Only writes log lines: for ActivityChanged, MapViewOn, MapViewOff, Connected and LogFile
        /// it logs where the position comes from. Other events, and a null SmartLocation, log
        /// nothing.
        /// </summary>
        private static void ProcessLogForPosition(EventIdEnums eventId)
        {
            if (eventId == EventIdEnums.ActivityChanged || eventId == EventIdEnums.MapViewOn || eventId == EventIdEnums.MapViewOff || eventId == EventIdEnums.Connected || eventId == EventIdEnums.LogFile)
            {
                if (App.SmartLocation != null && App.SmartLocation.IsInitialized)
                {
                    logService.Info(eventId.ToString() + " " + EventIdEnums.Position + " obtain from device: " + CurrentGeoposition.CurrentStaticLocation.ToString());
                    return;
                }

                if (App.SmartLocation != null && !App.SmartLocation.IsInitialized)
                {
                    logService.Info(eventId.ToString() + " Request Location to System: Location (NULL)");
                    // A previous location with zero latitude or longitude is treated as having no
                    // location.
                    if (CurrentGeoposition.PrevSendedLocation != null && CurrentGeoposition.PrevSendedLocation.Latitude != 0 && CurrentGeoposition.PrevSendedLocation.Longitude != 0)
                    {
                        logService.Info(eventId.ToString() + " Get last know location: Location(" + CurrentGeoposition.PrevSendedLocation.ToString() + ")");
                        return;
                    }
                    logService.Info(eventId.ToString() + " Get last know location: Location(NULL)");

                    logService.Info(eventId.ToString() + " Set Position 0");
                }
            }
        }

        /// <summary>
        /// An empty queue writes nothing, so an earlier saved file is left unchanged. Otherwise the
        /// async save is handed to AsyncInline.Run.
        /// </summary>
        public static void SaveBuffer()
        {
            if (instance.Count == 0)
            {
                return;
            }

            AsyncInline.Run(async () => await SerializeBuffer());
        }

        public static async Task RestoreBuffer()
        {
            await DeserializeBuffer();
        }

        /// <summary>
        /// The JSON is taken under the lock so it reflects one consistent state of the list; the
        /// file work happens outside the lock. The method contains no await, so its work runs
        /// before it returns.
        /// </summary>
        public static async Task SerializeBuffer()
        {
            string jsonString = null;

            lock (lockRequestsBuffer)
            {
                jsonString = JsonConvert.SerializeObject(instance, Formatting.Indented);
            }
            try
            {
                string serializedFilesFolder = GetSerializedFilesFolder();
                // Every save writes the same file, so a later save of the queue replaces the
                // earlier one instead of being restored beside it.
                string filePath = Path.Combine(serializedFilesFolder, "serializedBuffer.json");

                if (!Directory.Exists(serializedFilesFolder))
                {
                    Directory.CreateDirectory(serializedFilesFolder);
                }

                using (FileStream fs = File.Create(filePath))
                {
                    logService.Info("Serialized file created: " + fs.Name);
                }

                // The file is created first only to log its name; this call then writes the
                // content over it. Write errors are logged, and the queue stays in memory either
                // way.
                File.WriteAllText(filePath, jsonString);
                logService.Info("Buffer was serialized");
            }
            catch (Exception ex)
            {
                logService.Error("Buffer was not serialized", ex);
            }
        }

        /// <summary>
        /// Reads every file in the folder, not only serializedBuffer.json, and adds its items to
        /// the current queue through AddToBuffer, which applies panic ordering again. Each file is
        /// deleted after it is read, and then a resend is tried. Invalid JSON makes JsonConvert
        /// throw out of this method, which skips the remaining files and the resend.
        /// </summary>
        public static async Task DeserializeBuffer()
        {
            string serializedFilesFolder = GetSerializedFilesFolder();

            if (Directory.Exists(serializedFilesFolder))
            {
                var serializedFiles = Directory.EnumerateFiles(serializedFilesFolder);
                if (serializedFiles != null && serializedFiles.Any())
                {
                    foreach (var file in serializedFiles)
                    {
                        if (File.Exists(file))
                        {
                            var restoredItems = JsonConvert.DeserializeObject<LinkedList<BufferedItem>>(File.ReadAllText(file));

                            if (restoredItems != null)
                            {
                                foreach (var item in restoredItems)
                                {
                                    AddToBuffer(item);
                                    // Restored chat messages are announced again as new chats,
                                    // with the item as both sender and argument.
                                    if (item.EventMessage.EventID == EventIdEnums.Message)
                                    {
                                        MessagingCenter.Send<object, BufferedItem>(item, CommonsSettings.MESSAGE_CENTER_NEW_CHAT, item);
                                    }
                                }
                            }

                            // Deleting the file after reading it keeps the same items from being
                            // restored twice.
                            File.Delete(file);
                        }
                    }
                    logService.Info("Buffer was deserialized");
                    Settings.Status = Statuses.DataNotSent;

                    await TryResendItems();
                }
            }
        }

        /// <summary>
        /// A null item or a null EventMessage is logged and ignored.
        /// </summary>
        public static void AddToBuffer(BufferedItem item)
        {
            if (item == null || item.EventMessage == null)
            {
                logService.Info("Try to add a null item to the buffer");
                return;
            }

            if (item.EventMessage.EventID == EventIdEnums.Panic)
            {
                lock (lockRequestsBuffer)
                {
                    InsertPanic(item);
                }  
            }
            else
            {
                lock (lockRequestsBuffer)
                {
                    instance.AddLast(item);
                    requestsBufferService.Instance = new LinkedList<BufferedItem>(instance);
                }
            }           
        }

        /// <summary>
        /// Panics are placed ahead of every other item and keep their arrival order among
        /// themselves. The new panic goes right after the last queued panic, or at the head when
        /// there is none. For example, [P1, Pos, Msg] plus P2 gives [P1, P2, Pos, Msg]. The caller
        /// holds the lock.
        /// </summary>
        private static void InsertPanic(BufferedItem panicItem)
        {
            var lastPanic = instance.LastOrDefault(x => x.EventMessage.EventID == EventIdEnums.Panic);
            // The node is needed for AddAfter. When there is no panic, this result is not used.
            var last = instance.FindLast(lastPanic);

            if (lastPanic == null)
            {
                instance.AddFirst(panicItem);
            }
            else
            {                
                instance.AddAfter(last, panicItem);
            }

            requestsBufferService.Instance = new LinkedList<BufferedItem>(instance);
        }

        #endregion

        #region Diff

        /// <summary>
        /// Skipped when there is no connection or when a drain is already running.
        /// </summary>
        private static async Task TryResendItems()
        {
            if (App.Connection != null && App.Connection.IsConnected && !deqLocker)
            {
                deqLocker = true;

                // Tries each queued item once, one at a time, while connected. A failed item is
                // appended again by DequeueAsync and waits for the next drain, so a server that keeps
                // rejecting it is not asked again at once.
                for (var left = instance.Count; left > 0 && App.Connection.IsConnected; left--)
                {
                    await DequeueAsync();
                }

                deqLocker = false;
            }
        }

        /// <summary>
        /// First attempt for a new event. While location is not initialized, CheckIn, Position and
        /// PositionRequest are dropped with a no-location status and never queued. Otherwise the
        /// event is saved to the history and sent at once if App.Connection.Check() passes. A
        /// failed send or a missing connection puts it in the queue.
        /// </summary>
        private static async Task SendToBufferEventMessage(BufferedItem item)
        {
            try
            {                
               EventIdEnums eventId = item.EventMessage.EventID;

                if (App.SmartLocation != null && !App.SmartLocation.IsInitialized)
                {
                    if (eventId == EventIdEnums.CheckIn || eventId == EventIdEnums.Position || eventId == EventIdEnums.PositionRequest)
                    {
                        Settings.Status = Statuses.NoLocationAvailable;
                        if (eventId == EventIdEnums.CheckIn)
                        {
                            logService.Info(EventIdEnums.CheckIn.ToString() + " " + EventIdEnums.Position + " obtain from device: NULL");
                        }
                        if (eventId == EventIdEnums.PositionRequest)
                        {
                            logService.Info(EventIdEnums.PositionRequest.ToString() + " " + EventIdEnums.Position + " obtain from device: NULL");
                        }
                        logService.Info($"{Statuses.NoLocationAvailable}, {eventId} not sent");

                        ProcessLogForPosition(eventId);

                        return;
                    }
                }
                
                ProcessLogForPosition(eventId);
                // The history is saved before the send, so it also lists events that fail or wait
                // in the queue.
                await SaveEventMessage(item.EventMessage);

                logService.Info($"{eventId} {Statuses.SentToBuffer}: {item.EventMessage}");
                UpdateStatus(StatusEnums.Sending, eventId);

                // Check() is used here, while DequeueAsync and TryResendItems read IsConnected.
                if (App.Connection.Check())
                {
                    if (!await ServiceResolverAsync(item))
                    {
                        UpdateStatus(StatusEnums.FailedToSentData, eventId);
                        AddToBuffer(item);
                        logService.Info($"{Statuses.FailedToSendData}, {eventId} not sent");
                        return;
                    }

                    UpdateStatus(StatusEnums.DataSent, eventId);
                    logService.Info($"{eventId} {Statuses.SentToService}");

                    if (eventId == EventIdEnums.Photo)
                    {
                        // The photo file is deleted only after a successful send; a queued photo
                        // keeps its file for the next attempt.
                        SmartTracker.Helpers.FileHelpers.FileHelper.DeleteFile(item.ImageName);
                    }
                }
                else
                {
                    UpdateStatus(StatusEnums.DataNotSent, eventId);
                    AddToBuffer(item);
                    logService.Info($"No internet connection, {eventId} not sent");
                }
            }
            catch (Exception e)
            {
                logService.Error("Error on Send to buffer", e);
            }
        }

        /// <summary>
        /// Keeps the last 100 events handed to the buffer under "EventMessage", which the tracker's
        /// events tab lists. A failure is only logged, so the event is still sent.
        /// </summary>
        private static async Task SaveEventMessage(EventMessage eventMessage)
        {
            try
            {
                // A missing or null entry starts a new list.
                var eventMessages = await persistanceService.GetObjectAsync<List<EventMessage>>("EventMessage") ?? new List<EventMessage>();
                eventMessages.Add(eventMessage);
                // Keeps the newest 100. With 101 entries, Skip(1) drops the oldest; with 40
                // entries, Skip(0) keeps them all.
                await persistanceService.SaveAsync("EventMessage", eventMessages.Skip(Math.Max(0, eventMessages.Count - 100)).ToList());
            }
            catch (Exception e)
            {
                logService.Error("Error saving the event message", e);
            }
        }

        /// <summary>
        /// Stores the Base64 image in the item's own EventMessage.EventValue, so the queued item
        /// carries the payload from then on. If the file cannot be read, ReadFileToArrayBytes
        /// returns null and Convert.ToBase64String throws, which ServiceResolverAsync's outer catch
        /// turns into false.
        /// </summary>
        private static EventMessage PrepareImage(BufferedItem item)
        {
            EventMessage eventMessage = item.EventMessage;

            string base64StringImage = Convert.ToBase64String(ReadFileToArrayBytes(item.ImageName));

            logService.Info("Sending image: " + eventMessage.ToString());

            eventMessage.EventValue = base64StringImage;

            return eventMessage;
        }

        /// <summary>
        /// Copies the whole file into memory. The StreamReader only wraps the FileStream for
        /// disposal; BaseStream is read as raw bytes, so no text decoding happens. Returns null
        /// after logging any error.
        /// </summary>
        private static byte[] ReadFileToArrayBytes(string path)
        {
            byte[] mediaBytes = null;

            try
            {
                using (var imageFileStream = new StreamReader(File.OpenRead(path)))
                {
                    using (var memStream = new MemoryStream())
                    {
                        imageFileStream.BaseStream.CopyTo(memStream);
                        mediaBytes = memStream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
            }

            return mediaBytes;
        }

        /// <summary>
        /// Base64-encodes the whole log into EventValue and returns the same message object. A null
        /// log becomes an ArgumentNullException, which is logged and rethrown.
        /// </summary>
        public static EventMessage PrepareLog(EventMessage message)
        {
            try
            {
                var bytesLog = logService.GetArrayBytesLog();

                if (bytesLog == null)
                {
                    throw new ArgumentNullException();
                }

                message.EventValue = Convert.ToBase64String(bytesLog);

                logService.Info("Sending log.");

                return message;
            }
            catch (Exception e)
            {
                logService.Info("Error parsing log to Base64", e);
                throw;
            }
        }

        /// <summary>
        /// SpecialFolderOption.Create makes sure the base folder exists. The SerializedBuffer
        /// subfolder itself is created by SerializeBuffer.
        /// </summary>
        private static string GetSerializedFilesFolder()
        {
            return Path.Combine(System.Environment.GetFolderPath(
                               System.Environment.SpecialFolder.LocalApplicationData,
                               System.Environment.SpecialFolderOption.Create), RequestsBuffer.FolderName);
        }

        #endregion
    }
}
