/*
 * Wraps one RestClient for the API server. Each call builds a fresh request from the current
 * Headers and Parameters, which persist between calls, so whatever one caller sets is sent by
 * later callers unless it is changed or removed. The base address is read again from
 * Program.APIServer before every request, so a changed server address takes effect on the next
 * call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;

namespace LanveBex.Library.Droid
{
    /// <summary>
    /// Calls the API server with the headers and parameters set on it; a body object is sent as JSON.
    /// </summary>
    public class ApiClient
    {
        private readonly RestClient _client;

        public Dictionary<string, string> Headers { get; set; }

        public Dictionary<string, object> Parameters { get; set; }

        public ApiClient(string userAgent)
        {
            _client = new RestClient(LanveBex.Library.Program.APIServer);
            _client.UserAgent = userAgent;
            Headers = new Dictionary<string, string>();
            Parameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// Blocking call; the response body is deserialized into T.
        /// </summary>
        public IRestResponse<T> Execute<T>(string resource, Method method) where T : new()
        {
            return _client.Execute<T>(CreateRequest(resource, method, null));
        }

        public Task<IRestResponse<T>> ExecuteAsync<T>(string resource, Method method)
        {
            return _client.ExecuteAsync<T>(CreateRequest(resource, method, null));
        }

        public Task<IRestResponse<T>> ExecuteAsync<T>(string resource, Method method, object body)
        {
            return _client.ExecuteAsync<T>(CreateRequest(resource, method, body));
        }

        public Task<IRestResponse> ExecuteAsync(string resource, Method method)
        {
            return _client.ExecuteAsync(CreateRequest(resource, method, null));
        }

        private RestRequest CreateRequest(string resource, Method method, object body)
        {
            // Re-set on every request so the client follows the current server address.
            _client.BaseUrl = new Uri(LanveBex.Library.Program.APIServer);
            var request = new RestRequest(resource, method);
            foreach (var header in Headers)
            {
                // A null header value is sent as an empty string.
                request.AddHeader(header.Key, header.Value ?? string.Empty);
            }
            foreach (var parameter in Parameters)
            {
                request.AddParameter(parameter.Key, parameter.Value);
            }
            if (body != null)
            {
                // The body is serialized to JSON only when one is given.
                request.AddJsonBody(body);
            }
            return request;
        }
    }
}
