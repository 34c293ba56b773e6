/*
 * Builds Android-native HTTP message handlers that choose client certificates automatically; the
 * overload taking a URL, user and password also attaches those credentials for Basic
 * authentication against that URL.
 */
namespace SmartTracker.Droid.Services {
    using System.Net;
    using System.Net.Http;
    using SmartTracker.Services;

    using Xamarin.Android.Net;

    public class HttpNativeHandlerService : IHttpNativeHandlerService
    {
        public HttpMessageHandler GetNativeHandler()
        {
            var handler = new AndroidClientHandler();
            handler.ClientCertificateOptions = ClientCertificateOption.Automatic;
            return handler;
        }

        public HttpMessageHandler GetNativeHandler(string url, string user, string password)
        {
            var handler = new AndroidClientHandler();
            handler.ClientCertificateOptions = ClientCertificateOption.Automatic;
            // new System.Uri throws on a relative or malformed url, so callers must pass an
            // absolute address.
            handler.Credentials = new CredentialCache() { { new System.Uri(url), "Basic", new NetworkCredential(user, password)}};
            return handler;
        }
    }
}
