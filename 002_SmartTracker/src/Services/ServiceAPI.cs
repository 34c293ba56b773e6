/*
 * Holds endpoint templates and static helpers for sending data. StringToHexString encodes text as
 * UTF-8 and writes each byte as two uppercase hex digits. SendImage streams a photo file in a POST
 * request to the upload endpoint. It returns null when the item is not a photo event or the file
 * does not exist. The static constructor resolves the persistence service once, on first use of
 * the class.
 */
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models;
using SmartTracker.ViewModels.Base;
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.Services {
    public static class ServiceApi {
        internal static readonly string LocationSendString = "http://www.gateway.example/{0}/listener/Lip?frame={1}";
        internal static readonly string ImageSendString = "http://www.gateway.example/{0}/fileupload/Lip?name={1}&frame={2}";
        internal static readonly string JsonGetString = "http://www.messages.example/outbound/data/v1/messages?format=json&app={0}&identifier={1}";

        internal static IPersistanceService persistanceService;

        static ServiceApi() {
            ResolveDependecies();
        }

        public static string StringToHexString(string input) {
            // For example, "Hi" becomes the bytes 0x48 0x69, BitConverter gives "48-69", and
            // removing the dashes leaves "4869".
            return BitConverter.ToString(Encoding.UTF8.GetBytes(input)).Replace("-", "");
        }

        public static async Task<HttpWebResponse> SendImage(BufferedItem item, string clientName) {
            if (item.EventMessage.EventID != EventIdEnums.Photo) return null;
            if (!System.IO.File.Exists(item.ImageName)) return null;
            // The event message fills the frame parameter through its ToString, and only the file
            // name, not its directory, goes into the name parameter.
            var address = string.Format(ImageSendString, clientName, System.IO.Path.GetFileName(item.ImageName), item.EventMessage);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = "POST";
            request.ContentType = "text/plain";

            using (var stream = await request.GetRequestStreamAsync().ConfigureAwait(true)) {
                if (stream == null) { return null; }
                using (var fileStream = System.IO.File.OpenRead(item.ImageName)) {
                    // The file is copied in 32 KB chunks, so it is never held in memory all at
                    // once.
                    byte[] buffer = new byte[32768];
                    int bytesRead;
                    while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0) {
                        stream.Write(buffer, 0, bytesRead);
                    }
                }
            }

            // An error status makes GetResponseAsync throw a WebException rather than return a
            // response.
            return (HttpWebResponse)await request.GetResponseAsync();
        }

        internal static void ResolveDependecies() {
            if (persistanceService == null) { persistanceService = CustomDependencyService.Instance.Get<IPersistanceService>(); }
        }
    }
}
