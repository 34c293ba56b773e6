/*
 * Sends authenticated HTTPS requests to two fixed hosts, a user host for configuration and a
 * viewer host for devices, alerts and device commands, and turns JSON reply bodies into typed
 * objects. Each public method chooses an endpoint name and its arguments, then hands them to one
 * of the private senders. Each sender builds the URL, gets a fresh client from GetHttpClient,
 * sends a GET or POST, and deserializes the body when the status is a success. A missing login or
 * a 403 reply raises LoginException. Other non-success codes, and most caught exceptions, are
 * logged where caught and give null.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models;
using Tracker.Common.Models.Api;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Models.Exceptions;
using Tracker.Common.Services;

namespace Tracker.Common.Providers
{
    public class HttpProvider
    {
        /// <summary>
        /// The log service is looked up once in the constructor and used for every later request;
        /// the encoding is used only to turn the Basic credentials into bytes.
        /// </summary>
        private readonly IDependencyService dependencyService;
        private readonly ILogService logService;
        private readonly Encoding encoding;

        private Uri uriUser;
        private Uri uriViewer;

        public HttpProvider()
        {
            dependencyService = CustomDependencyService.Instance;
            logService = dependencyService.Get<ILogService>();
            encoding = Encoding.UTF8;

            // A port of 0 is treated as "not set". The two-argument builder leaves the https
            // default port in place, whereas passing 0 would put ":0" into the address.
            if (AppInfo.HTTP_PORT_USER == 0)
            {
                uriUser = new UriBuilder("https", AppInfo.HTTP_HOSTNAME_USER).Uri;
            }
            else
            {
                uriUser = new UriBuilder("https", AppInfo.HTTP_HOSTNAME_USER, AppInfo.HTTP_PORT_USER).Uri;
            }

            // The viewer host never takes a configured port, so it always uses the https default.
            uriViewer = new UriBuilder("https", AppInfo.HTTP_HOSTNAME_VIEWER).Uri;
        }


        public bool IsServerAvailable => true;

        public async Task<UserConfigurationParams> GetUserConfiguration(LoginData loginData)
        {
            return await SendRequestMessageToUserServer<UserConfigurationParams>("config", loginData);
        }

        /// <summary>
        /// Fetches the first `number` devices, because offset is fixed at 0. Casting status to int?
        /// lets a null status omit the filter entirely.
        /// </summary>
        public async Task<ResponseApiDevices> TakeDeviceList(LoginData loginData, int number, bool sortAsc, string searchText = null, DeviceStatus? status = null)
        {
            return await SendRequestMessageToViewerServer<ResponseApiDevices>("devices", loginData, number, 0, sortAsc, searchText, (int?)status);
        }

        /// <summary>
        /// Pages are a fixed 300 items and page numbers start at 0; for example, page 2 sends
        /// limit=300&amp;offset=600.
        /// </summary>
        public async Task<ResponseApiDevices> GetDeviceList(LoginData loginData, int page, bool sortAsc, string searchText = null, DeviceStatus? status = null)
        {
            return await SendRequestMessageToViewerServer<ResponseApiDevices>("devices", loginData, 300, 300 * page, sortAsc, searchText, (int?)status);
        }

        /// <summary>
        /// Three string arguments select the overload that appends the id as a path segment, for
        /// example "devices/abc".
        /// </summary>
        public async Task<ResponseApiDeviceDetail> GetDeviceDetail(LoginData loginData, string deviceId)
        {
            return await SendRequestMessageToViewerServer<ResponseApiDeviceDetail>("devices", loginData, deviceId);
        }

        public async Task<ResponseApiAlerts> TakeAlertsList(LoginData loginData, int number, bool sortAsc, string searchText = null, AlertStatus? status = null)
        {
            return await SendRequestMessageToViewerServer<ResponseApiAlerts>("alerts", loginData, number, 0, sortAsc, searchText, (int?)status);
        }

        public async Task<ResponseApiAlerts> GetAlertsList(LoginData loginData, int page, bool sortAsc, string searchText = null, AlertStatus? status = null)
        {
            return await SendRequestMessageToViewerServer<ResponseApiAlerts>("alerts", loginData, 300, 300 * page, sortAsc, searchText, (int?)status);
        }

        public async Task<ResponseApiAlertDetail> GetAlertDetail(LoginData loginData, string alertId)
        {
            return await SendRequestMessageToViewerServer<ResponseApiAlertDetail>("alerts", loginData, alertId);
        }

        public async Task<ResponseApiMessage> SendMessageAsync(LoginData loginData, string deviceId, string commandTypeId)
        {
            return await SendRequestMessageToViewerServer<ResponseApiMessage>("messages", loginData, deviceId, commandTypeId);
        }

        public async Task<ResponseApiMessage> SendMessageWithValueAsync(LoginData loginData, string deviceId, string commandTypeId, bool value)
        {
            return await SendRequestMessageToViewerServer<ResponseApiMessage>("messages", loginData, deviceId, commandTypeId, value);
        }

        /// <summary>
        /// An empty or whitespace method returns null without any request. HttpRequestException is
        /// rethrown here, so a network failure reaches the caller; other non-LoginException errors,
        /// such as a JSON parse failure, are logged and give null.
        /// </summary>
        private async Task<T> SendRequestMessageToUserServer<T>(string method, LoginData loginData) where T : class
        {
            try
            {
                if (string.IsNullOrWhiteSpace(method))
                {
                    return null;
                }

                if (loginData == null)
                    throw new LoginException();

                string url = uriUser.AbsoluteUri + method;

                using var httpClient = GetHttpClient(loginData);
                // ResponseContentRead makes the call complete only after the whole body is
                // buffered, so the read below does not wait on the network again.
                using var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseContentRead);
                if (response.IsSuccessStatusCode)
                {
                    var responseBody = await response.Content.ReadAsStringAsync();
                    // The full response body is written to the Info log for every successful call.
                    logService.Info($"Response from {url}: {responseBody}");

                    return JsonConvert.DeserializeObject<T>(responseBody);
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    // Only 403 becomes a LoginException. Any other failure status, including 401,
                    // skips both branches and ends in the null return below.
                    throw new LoginException("Forbidden status.");
                }
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch (LoginException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logService.Error(ex.Message, ex);
            }

            return null;
        }

        private async Task<T> SendRequestMessageToViewerServer<T>(string method, LoginData loginData, string id) where T : class
        {
            try
            {
                if (string.IsNullOrWhiteSpace(method))
                {
                    return null;
                }

                if (loginData == null)
                    throw new LoginException();

                // The id is appended after a slash as given, and a null id gives "alerts/". Unlike
                // the user sender, HttpRequestException here falls to the general catch, is logged
                // and gives null.
                string url = uriViewer.AbsoluteUri + method + "/" + id;

                using var httpClient = GetHttpClient(loginData);
                using var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseContentRead);
                if (response.IsSuccessStatusCode)
                {
                    var responseBody = await response.Content.ReadAsStringAsync();
                    
                    logService.Info($"Response from {url}: {responseBody}");
                    return JsonConvert.DeserializeObject<T>(responseBody);
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new LoginException("Forbidden status.");
                }
            }
            catch (LoginException)
            {
                throw;
            }
            catch(Exception ex)
            {
                logService.Error(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Serves both the head-slice and the paged list calls. Every public caller passes a bool
        /// for sortAsc, so the order parameter is always sent from those paths.
        /// </summary>
        private async Task<T> SendRequestMessageToViewerServer<T>(string method, LoginData loginData, int take, int skip, bool? sortAsc = null, string searchText = null, int? status = null) where T : class
        {
            try
            {
                if (string.IsNullOrWhiteSpace(method))
                {
                    return null;
                }

                if (loginData == null)
                    throw new LoginException();

                StringBuilder stUrl = new StringBuilder(string.Format("{0}{1}?limit={2}&offset={3}", uriViewer.AbsoluteUri, method, take, skip));
                stUrl.Append(SortParam(sortAsc));
                stUrl.Append(AddOptionalParams(searchText, status));

                using var httpClient = GetHttpClient(loginData);
                using var response = await httpClient.GetAsync(stUrl.ToString(), HttpCompletionOption.ResponseContentRead);
                if (response.IsSuccessStatusCode)
                {
                    var responseBody = await response.Content.ReadAsStringAsync();
                    logService.Info($"Response from {stUrl}: {responseBody}");

                    return JsonConvert.DeserializeObject<T>(responseBody);
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new LoginException("Forbidden status.");
                }
            }
            catch (LoginException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logService.Error(ex.Message, ex);
            }

            return null;
        }

        private async Task<T> SendRequestMessageToViewerServer<T>(string method, LoginData loginData, string deviceId, string commandTypeId) where T : class
        {
            try
            {
                if (string.IsNullOrWhiteSpace(method))
                {
                    return null;
                }

                if (loginData == null)
                    throw new LoginException();

                var stUrl = uriViewer.AbsoluteUri + method;
                // The body is a form-style string with the values concatenated as given. A null
                // commandTypeId throws on ToString, which the general catch logs before returning
                // null.
                var stFormData = "deviceId=" + deviceId + "&commandType=" + commandTypeId.ToString();

                using var httpClient = GetHttpClient(loginData);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));
                // StringContent sends the form string with its default text/plain content type.
                using var response = await httpClient.PostAsync(stUrl, new StringContent(stFormData));
                if (response.IsSuccessStatusCode)
                {
                    var responseBody = await response.Content.ReadAsStringAsync();
                    logService.Info($"Response from {stUrl}: {responseBody}");

                    return JsonConvert.DeserializeObject<T>(responseBody);
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new LoginException("Forbidden status.");
                }
            }
            catch (LoginException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logService.Error(ex.Message, ex);
            }

            return null;
        }

        private async Task<T> SendRequestMessageToViewerServer<T>(string method, LoginData loginData, string deviceId, string commandTypeId, bool value) where T : class
        {
            try
            {
                if (string.IsNullOrWhiteSpace(method))
                {
                    return null;
                }

                if (loginData == null)
                    throw new LoginException();

                string stUrl = uriViewer.AbsoluteUri + method;
                // The flag is sent as a digit: true gives "&commandValue=1" and false gives
                // "&commandValue=0".
                string sValue = value ? "1" : "0";
                var stFormData = "deviceId=" + deviceId + "&commandType=" + commandTypeId.ToString() + "&commandValue=" + sValue;

                using var httpClient = GetHttpClient(loginData);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));
                // Like the shorter command overload, this POSTs to "messages" with no id in the
                // path; the device is named only in the body.
                using var response = await httpClient.PostAsync(stUrl, new StringContent(stFormData));
                if (response.IsSuccessStatusCode)
                {
                    var responseBody = await response.Content.ReadAsStringAsync();
                    logService.Info($"Response from {stUrl}: {responseBody}");

                    return JsonConvert.DeserializeObject<T>(responseBody);
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new LoginException("Forbidden status.");
                }
            }
            catch (LoginException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logService.Error(ex.Message, ex);
            }

            return null;
        }


        #region Private methods

        /// <summary>
        /// Builds the filter suffix for list queries. Whitespace-only search text is skipped, and
        /// other text is percent-escaped, so "north gate" becomes "&amp;name=north%20gate". A
        /// status of -1 or null is left out, while 0 is kept as "&amp;status=0".
        /// </summary>
        private string AddOptionalParams(string searchText, int? status)
        {
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(searchText))
            {
                sb.Append("&name=" + Uri.EscapeDataString(searchText));
            }

            if (status.HasValue && status.Value != -1)
            {
                sb.Append($"&status={status.Value}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Null gives an empty string, so the query carries no order; otherwise the value picks
        /// "&amp;order=asc" or "&amp;order=desc".
        /// </summary>
        private string SortParam(bool? sortAsc)
        {
            if (sortAsc != null)
            {
                if (sortAsc.Value)
                {
                    return "&order=asc";
                }
                else if (!sortAsc.Value)
                {
                    return "&order=desc";
                }
            }

            return "";
        }

        private HttpClient GetHttpClient(LoginData loginData)
        {
            // A new client is created on every request, and disposed by it, so headers added by
            // one call never leak into another. The text/plain Accept header in the message
            // methods relies on this.
            var httpClient = new HttpClient();
            // Every request to either host carries the same App-Key header alongside the Basic
            // credentials.
            httpClient.DefaultRequestHeaders.Add("App-Key", AppInfo.API_KEY);
            // Basic credentials are "User:Password" encoded as UTF-8 bytes, then Base64; for
            // example user "a" with password "b" gives "YTpi". A null loginData throws a
            // NullReferenceException here, so the callers check it first and raise LoginException
            // instead.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(encoding.GetBytes(loginData.User + ":" + loginData.Password)));

            return httpClient;
        }
        #endregion
    }
}
