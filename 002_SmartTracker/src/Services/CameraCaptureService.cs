using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models;
using SmartTracker.ViewModels.Base;
using System;
using System.Threading.Tasks;
using Tracker.Common.Services;
using Plugin.Media;
using Plugin.Media.Abstractions;


namespace SmartTracker.Services {

    /// <summary>
    /// Takes a photo with the rear camera and buffers it as a Photo event that carries the file
    /// path of the picture.
    /// </summary>
    public class CameraCaptureService : ICameraCaptureService {

        private readonly IDependencyService dependencyService;
        private readonly IMedia mediaPicker;
        private readonly ILogService logService;


        public CameraCaptureService() : this(CustomDependencyService.Instance) { }

        public CameraCaptureService(IDependencyService dependencyService) {
            this.dependencyService = dependencyService;
            mediaPicker = CrossMedia.Current;
            logService = dependencyService.Get<ILogService>();
        }

        public async Task TakePicture() {

            var options = new StoreCameraMediaOptions { DefaultCamera = CameraDevice.Rear };

            // ContinueWith with an async lambda gives back a nested task; Unwrap waits for it, so
            // buffering has completed, and its errors reach the caller, when this returns.
            await mediaPicker.TakePhotoAsync(options).ContinueWith(
                async t => {
                    if (t.IsFaulted) {
                        // Errors from the camera are logged and swallowed, so the caller never
                        // sees them.
                        logService.Error("TakePicture error",t.Exception);
                    }
                    // A cancelled camera gives no file, and nothing is buffered.
                    else if (!t.IsCanceled && t.Result != null) {
                        var mediaFile = t.Result;

                        // If RequestBufferService is null, the null-conditional yields a null task
                        // and awaiting it throws.
                        await App.RequestBufferService?.SendToBuffer(new BufferedItem() { EventMessage = EventMessage.Create(App.BatteryService.GetBatteryStatus(), DateTime.UtcNow, EventIdEnums.Photo, App.BatteryService.GetBatteryChargingStatus(), App.Connection.IsConnected, CommonsSettings.IS_MAP_VIEW_OPENNED, App.SmartLocation.ActivityStatus), ImageName = mediaFile.Path });

                    }
                }).Unwrap();
        }

    }
}
