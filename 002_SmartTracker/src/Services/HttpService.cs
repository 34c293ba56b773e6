/*
 * Sends HTTP requests through a fresh HttpClient for each call. It either deserializes a
 * successful JSON body into T or hands back the raw HttpResponseMessage. ExecuteQuery dispatches
 * by operation mode to private verb helpers, which return default(T) when the response is missing
 * or not a success. ExecuteQueryWithHttpResponseMessageAsync uses the same dispatch but returns
 * the response as is, or null for POST or PUT without content and for an unlisted mode.
 * CreateClient adds an optional authorization header and a thirty-second timeout to every client.
 */
using SmartTracker.Enums;
using SmartTracker.Exceptions;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace SmartTracker.Services {
    public class HttpService : IHttpService {
        /// <summary>
        /// Receives any exception raised while CreateClient configures a client.
        /// </summary>
        private readonly Tracker.Common.Services.IUserWarningExceptionService userWarningException;

        public HttpService() {
            userWarningException = DependencyService.Get<Tracker.Common.Services.IUserWarningExceptionService>();
        }

        public async Task<T> ExecuteQuery<T>(string url, HttpOperationMode mode, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            // GET and DELETE ignore the content, so this overload serves every mode, while POST
            // and PUT send an empty text body.
            return await ExecuteQuery<T>(url, mode, new StringContent(string.Empty), authorizationToken, authorizationScheme, useTimeOut);
        }

        public async Task<T> ExecuteQuery<T>(string url, HttpOperationMode mode, HttpContent content, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            // Stays default(T) for an unlisted mode, so callers get null or zero rather than an
            // exception.
            var response = default(T);
            switch (mode) {
                case HttpOperationMode.GET:
                    response = await GetAsync<T>(url, authorizationToken, authorizationScheme, useTimeOut);
                    break;
                case HttpOperationMode.POST:
                    response = await PostAsync<T>(url, content, authorizationToken, authorizationScheme, useTimeOut);
                    break;
                case HttpOperationMode.PUT:
                    response = await PutAsync<T>(url, content, authorizationToken, authorizationScheme, useTimeOut);
                    break;
                case HttpOperationMode.DELETE:
                    response = await DeleteAsync<T>(url, authorizationToken, authorizationScheme, useTimeOut);
                    break;
                default:
                    return response;
            }

            return response;
        }

        public async Task<HttpResponseMessage> ExecuteQueryWithHttpResponseMessageAsync(string url, HttpOperationMode mode, HttpContent content = null, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {

            HttpResponseMessage response = null;
            switch (mode) {
                case HttpOperationMode.GET:
                    response = await GetHttpResponseMessageAsync(url, authorizationToken, authorizationScheme, useTimeOut);
                    break;
                case HttpOperationMode.POST:
                    // Without content, POST and PUT send no request and the method returns null.
                    if (content != null) {
                        response = await PostHttpResponseMessageAsync(url, content, authorizationToken, authorizationScheme, useTimeOut);
                    }
                    break;
                case HttpOperationMode.PUT:
                    if (content != null) {
                        response = await PutHttpResponseMessageAsync(url, content, authorizationToken, authorizationScheme, useTimeOut);
                    }
                    break;
                case HttpOperationMode.DELETE:
                    response = await DeleteHttpResponseMessageAsync(url, authorizationToken, authorizationScheme, useTimeOut);
                    break;
                default:
                    return response;
            }

            return response;
        }

        private async Task<T> GetAsync<T>(string url, string authorizationToken, string authorizationScheme = "", bool useTimeOut = false) {
            using (var client = CreateClient(authorizationToken, authorizationScheme, useTimeOut)) {
                // Transport failures and timeouts are not caught here and reach the caller as
                // exceptions.
                HttpResponseMessage response = await client.GetAsync(url);
                // An error status gives default(T); its body is not read as T.
                if (response != null && response.IsSuccessStatusCode) {

                    // ProcessJson runs inside the using block, so the body is read before the
                    // client is disposed.
                    return await ProcessJson<T>(response.Content);
                }
            }
            return default(T);
        }

        private async Task<T> PostAsync<T>(string url, HttpContent content, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            using (var client = CreateClient(authorizationToken, authorizationScheme, useTimeOut)) {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response != null && response.IsSuccessStatusCode) {
                    return await ProcessJson<T>(response.Content);
                }
            }
            return default(T);
        }

        private async Task<T> PutAsync<T>(string url, HttpContent content, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            using (var client = CreateClient(authorizationToken, authorizationScheme, useTimeOut)) {
                HttpResponseMessage response = await client.PutAsync(url, content);
                if (response != null && response.IsSuccessStatusCode) {
                    return await ProcessJson<T>(response.Content);
                }
            }
            return default(T);
        }

        private async Task<T> DeleteAsync<T>(string url, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            using (var client = CreateClient(authorizationToken, authorizationScheme, useTimeOut)) {
                HttpResponseMessage response = await client.DeleteAsync(url);
                if (response != null && response.IsSuccessStatusCode) {
                    return await ProcessJson<T>(response.Content);
                }
            }
            return default(T);
        }

        private HttpClient CreateClient(string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {

            try {
                var client = new HttpClient();
                // A blank token adds no Authorization header, and the scheme is used only with a
                // non-blank token. For example, scheme "Bearer" with token "abc" gives the header
                // value "Bearer abc".
                if (!string.IsNullOrWhiteSpace(authorizationToken)) {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(authorizationScheme, authorizationToken);
                }

                if (useTimeOut) {
                    // Without this flag the HttpClient default timeout of 100 seconds applies.
                    client.Timeout = new TimeSpan(0, 0, 30);
                }

                return client;
            }
            catch (Exception ex) {
                // If configuration throws, the exception is registered and the method returns a
                // plain client with no header and no timeout, so the request still goes out
                // without authorization.
                userWarningException.RegisterException("CreateHttpClientEx", ex);
            }
            return new HttpClient();
        }

        private async Task<T> ProcessJson<T>(HttpContent content) {
            // An empty body gives null for reference types. Malformed JSON makes JsonConvert
            // throw, and that exception reaches the caller.
            return JsonConvert.DeserializeObject<T>(await content.ReadAsStringAsync());
        }

        private async Task<HttpResponseMessage> GetHttpResponseMessageAsync(string url, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            using (var client = CreateClient(authorizationToken, authorizationScheme, useTimeOut)) {
                // Disposing the client does not dispose the returned response, whose content
                // GetAsync has already buffered by default, so the caller can still read it and
                // owns its disposal.
                return await client.GetAsync(url);
            }
        }

        private async Task<HttpResponseMessage> PostHttpResponseMessageAsync(string url, HttpContent content, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            using (var client = CreateClient(authorizationToken, authorizationScheme, useTimeOut)) {
                return await client.PostAsync(url, content);
            }
        }

        private async Task<HttpResponseMessage> PutHttpResponseMessageAsync(string url, HttpContent content, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            using (var client = CreateClient(authorizationToken, authorizationScheme, useTimeOut)) {
                return await client.PutAsync(url, content);
            }
        }

        private async Task<HttpResponseMessage> DeleteHttpResponseMessageAsync(string url, string authorizationToken = "", string authorizationScheme = "", bool useTimeOut = false) {
            using (var client = CreateClient(authorizationToken, authorizationScheme, useTimeOut)) {
                return await client.DeleteAsync(url);
            }
        }
    }
}
