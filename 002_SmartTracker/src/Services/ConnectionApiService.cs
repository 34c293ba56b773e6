/*
 * Exposes the static ServiceApi helpers through an instance interface and adds a JSON fetch.
 * GetJson fills the message endpoint template with the client name and identifier and sends a
 * plain GET request. It then hands the address and response to the persistence service before
 * returning the same response to the caller.
 */
using Tracker.Common.Services;
using SmartTracker.Models;
using SmartTracker.ViewModels.Base;
using System;
using System.Net;
using System.Threading.Tasks;

namespace SmartTracker.Services {
    public class ConnectionApiService : IConnectionApiService {
        private readonly IPersistanceService persistanceService;

        public ConnectionApiService() {
            persistanceService = CustomDependencyService.Instance.Get<IPersistanceService>();
        }

        public string StringToHexString(string input) {
            return ServiceApi.StringToHexString(input);
        }

        public Task<HttpWebResponse> SendImage(BufferedItem item, string clientName) {
            return ServiceApi.SendImage(item, clientName);
        }

        public async Task<HttpWebResponse> GetJson(string clientName, string clientID) {
            var address = string.Format(ServiceApi.JsonGetString, clientName, clientID);

            var httpRequest = WebRequest.Create(address) as HttpWebRequest;
            if (httpRequest.Headers == null) { httpRequest.Headers = new WebHeaderCollection(); }

            // An error status makes GetResponseAsync throw a WebException, so the persistence step
            // runs only for successful answers.
            var httpWebResponse = (HttpWebResponse)await httpRequest.GetResponseAsync();

            await persistanceService.SaveAsync(address, httpWebResponse);

            return httpWebResponse;
        }
    }
}
