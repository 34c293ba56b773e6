/*
 * Creates and holds Refit clients for the user, viewer, device-config and device-events services.
 * The parameterless constructor builds only the two device clients, which carry no credentials.
 * The user and viewer clients stay null until InitializeApis succeeds with login data, and
 * ClearLoginApis drops them again. InitializeApis builds the user client, checks the credentials
 * by requesting the user configuration, and only then builds the viewer client. The second
 * constructor and MockApis inject all four clients directly.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Refit;
using Tracker.Common;
using Tracker.Common.Models;
using Tracker.Common.Models.Configurations;

namespace Tracker.Common.Providers.WebApi
{
    public class WebApiProvider: IWebApiProvider
    {
        private IApiUserMethods apiUser;
        private IApiViewerMethods apiViewer;
        private IApiDeviceConfigMethods apiDeviceConfig;
        private IApiDeviceEventsMethods apiDeviceEvents;

        public WebApiProvider()
        {
            apiDeviceConfig = RestService.For<IApiDeviceConfigMethods>(GetDeviceConfigHttpClient());
            apiDeviceEvents = RestService.For<IApiDeviceEventsMethods>(GetDeviceEventsHttpClient());
        }

        public WebApiProvider(IApiUserMethods apiUser, IApiViewerMethods apiViewer, IApiDeviceConfigMethods apiDeviceConfig, IApiDeviceEventsMethods apiDeviceEvents)
        {
            this.apiDeviceConfig = apiDeviceConfig;
            this.apiDeviceEvents = apiDeviceEvents;
            this.apiUser = apiUser;
            this.apiViewer = apiViewer;
        }

        /// <summary>
        /// Reports whether a user client is currently set by InitializeApis, the second constructor
        /// or MockApis; ClearLoginApis makes it false again.
        /// </summary>
        public bool IsUserApiInitialized => apiUser != null;
        public IApiViewerMethods ApiViewer => apiViewer;
        public IApiDeviceEventsMethods ApiDeviceEvents => apiDeviceEvents;
        public IApiDeviceConfigMethods ApiDeviceConfig => apiDeviceConfig;
        public IApiUserMethods ApiUser => apiUser;

        public void ClearLoginApis()
        {
            apiUser = null;
            apiViewer = null;
        }

        public async Task<UserConfigurationParams> InitializeApis(LoginData loginData)
        {
            if (loginData == null)
            {
                throw new ArgumentNullException("loginData");
            }

            // The user client is stored before the request, so IsUserApiInitialized is already
            // true while the configuration call is in flight.
            apiUser = RestService.For<IApiUserMethods>(GetUserHttpClient(loginData));

            var userConfigResponse = await apiUser.GetUserConfiguration(AppInfo.ClientName);

            // A missing body and a non-success status both count as a failed login. The user
            // client is discarded and an HttpRequestException with no message is thrown, and any
            // earlier viewer client is left untouched.
            if (userConfigResponse?.Content == null || !userConfigResponse.IsSuccessStatusCode)
            {
                apiUser = null;
                throw new HttpRequestException();
            }

            apiViewer = RestService.For<IApiViewerMethods>(GetViewerHttpClient(loginData));
            
            return userConfigResponse.Content;
        }

        public void MockApis(IApiDeviceConfigMethods apiDeviceConfigMethods, IApiDeviceEventsMethods apiDeviceEventsMethods, IApiUserMethods apiUserMethods, IApiViewerMethods apiViewerMethods)
        {
            apiDeviceConfig = apiDeviceConfigMethods;
            apiDeviceEvents = apiDeviceEventsMethods;
            apiUser = apiUserMethods;
            apiViewer = apiViewerMethods;
        }

        /// <summary>
        /// With port 0 the UriBuilder gets no port and uses the https default of 443; any other
        /// value goes into the URI. Each call creates a new HttpClient with the App-Key header and
        /// Basic credentials, so user "a" with password "b" sends base64 of "a:b", which is "YTpi".
        /// </summary>
        private HttpClient GetUserHttpClient(LoginData loginData)
        {
            Uri serviceURL;

            if (AppInfo.HTTP_PORT_USER == 0)
            {
                serviceURL = new UriBuilder("https", AppInfo.HTTP_HOSTNAME_USER).Uri;
            }
            else
            {
                serviceURL = new UriBuilder("https", AppInfo.HTTP_HOSTNAME_USER, AppInfo.HTTP_PORT_USER).Uri;
            }

            var client =  new HttpClient(new HttpClientHandler())
            {
                BaseAddress = serviceURL
            };
            client.DefaultRequestHeaders.Add("App-Key", AppInfo.API_KEY);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(loginData.User + ":" + loginData.Password)));
            return client;
        }

        private HttpClient GetViewerHttpClient(LoginData loginData)
        {
            // The viewer host has no port setting, so it always uses the default https port with
            // the same App-Key and Basic credentials as the user client.
            var serviceURL = new UriBuilder("https", AppInfo.HTTP_HOSTNAME_VIEWER).Uri;
            
            var client = new HttpClient(new HttpClientHandler())
            {
                BaseAddress = serviceURL
            };
            client.DefaultRequestHeaders.Add("App-Key", AppInfo.API_KEY);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(loginData.User + ":" + loginData.Password)));
            return client;
        }

        /// <summary>
        /// Follows the user client's port-0 rule but uses the http scheme, whose default port is
        /// 80, and attaches neither App-Key nor credentials.
        /// </summary>
        private HttpClient GetDeviceEventsHttpClient()
        {
            Uri serviceURL;

            if (AppInfo.HTTP_PORT_DEVICE == 0)
            {
                serviceURL = new UriBuilder("http", AppInfo.HTTP_HOSTNAME_DEVICE).Uri;
            }
            else
            {
                serviceURL = new UriBuilder("http", AppInfo.HTTP_HOSTNAME_DEVICE, AppInfo.HTTP_PORT_DEVICE).Uri;
            }

            return new HttpClient(new HttpClientHandler())
            {
                BaseAddress = serviceURL
            };
        }


        /// <summary>
        /// Uses https and the same port-0 rule. Like device events it needs no login data, which is
        /// why the parameterless constructor can build it.
        /// </summary>
        private HttpClient GetDeviceConfigHttpClient()
        {
            Uri serviceURL;

            if (AppInfo.HTTP_PORT_DEVICE_CONFIG == 0)
            {
                serviceURL = new UriBuilder("https", AppInfo.HTTP_HOSTNAME_DEVICE_CONFIG).Uri;
            }
            else
            {
                serviceURL = new UriBuilder("https", AppInfo.HTTP_HOSTNAME_DEVICE_CONFIG, AppInfo.HTTP_PORT_DEVICE_CONFIG).Uri;
            }

            

            return new HttpClient(new HttpClientHandler())
            {
                BaseAddress = serviceURL
            };
        }
    }
}
