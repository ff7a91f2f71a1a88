/*
 * Sends JSON-over-HTTP requests for the controller classes through one lazily created HttpClient
 * shared by all calls. GET adds an encoded query string, and POST serializes its body with
 * Json.NET. Both first build the request with CreateHttpRequestMessageAsync, which creates the
 * shared client if needed and adds Accept, user-agent and bearer headers from the config provider.
 * They then send the request, throw on a non-success status and deserialize the body, except the
 * bare-Task POST, which reads and discards it. The builder runs before SendAsync in every public
 * method, so the client exists by the time it is used.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Renvano.Common.Internal.Api.Client.Helpers
{
    public static class HttpClientHelper
    {
        /// <summary>
        /// Represents HTTP message invoker of a http request
        /// </summary>
        private static HttpClient _httpClient; // Reuse httpclient instance.

        /// <summary>
        /// A null or empty parameter map leaves the uri unchanged. Exceptions from building,
        /// sending, the status check or deserialization reach the caller as they were thrown.
        /// </summary>
        public static async Task<TResponse> GetAsync<TResponse>(string baseAddress, string uri, Dictionary<string, string> queryStringParameters, IApiClientConfigProvider apiConfig, bool requiresValidAuthenticationToken = true)
        {
            try
            {
                // Construct the uri based on queryStringparams. 
                string uriWithQueryParam = uri;
                if (queryStringParameters != null && queryStringParameters.Count > 0)
                {
                    // Keys and values are encoded separately, so an "&" or "=" inside a value
                    // cannot split a pair. For example, {projectID: "42", appRegistrationToken: "a
                    // b"} gives "uri?projectID=42&appRegistrationToken=a+b".
                    uriWithQueryParam = uri + "?" + string.Join("&", queryStringParameters.Select(kvp => $"{HttpUtility.UrlEncode(kvp.Key)}={HttpUtility.UrlEncode(kvp.Value)}"));
                }

                // A failure in the request builder, such as a malformed user agent, throws from here
                // with its own exception.
                HttpRequestMessage request = await CreateHttpRequestMessageAsync(HttpMethod.Get, baseAddress, uriWithQueryParam, apiConfig, requiresValidAuthenticationToken).ConfigureAwait(false);
                // _httpClient is set here because the builder awaited just above creates it when
                // it is absent.
                HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false);
                // Any status outside 200–299 throws HttpRequestException, so the body is only read
                // for successful replies.
                response.EnsureSuccessStatusCode();

                string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // A JSON null body yields default(TResponse), so callers can receive null.
                return JsonConvert.DeserializeObject<TResponse>(responseBody);
            }
            catch (Exception)
            {
                // A bare "throw;" keeps the original exception and stack trace, so callers see
                // exactly what the send or parse raised.
                throw;
            }
        }

        /// <summary>
        /// The request object is serialized first, so a null requestContent is sent as the JSON
        /// text "null".
        /// </summary>
        public static async Task<TResponse> PostAsync<TRequest, TResponse>(string baseAddress, string uri, TRequest requestContent, IApiClientConfigProvider apiConfig, bool requiresValidAuthenticationToken = true)
        {
            string postBody = JsonConvert.SerializeObject(requestContent);

            HttpRequestMessage request = await CreateHttpRequestMessageAsync(HttpMethod.Post, baseAddress, uri, apiConfig, requiresValidAuthenticationToken).ConfigureAwait(false);

            // The body is sent with Content-Type application/json and a UTF-8 charset.
            request.Content = new StringContent(postBody, Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false);
                // A non-2xx status throws before the body is read or deserialized.
                response.EnsureSuccessStatusCode();

                string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<TResponse>(responseBody);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Used where the reply is not needed. The Task completes after a 2xx response body has
        /// been read.
        /// </summary>
        public static async Task PostAsync<TRequest>(string baseAddress, string uri, TRequest requestContent, IApiClientConfigProvider apiConfig, bool requiresValidAuthenticationToken = true)
        {
            string postBody = JsonConvert.SerializeObject(requestContent);

            HttpRequestMessage request = await CreateHttpRequestMessageAsync(HttpMethod.Post, baseAddress, uri, apiConfig, requiresValidAuthenticationToken).ConfigureAwait(false);
            request.Content = new StringContent(postBody, Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();

                // The body is read and ignored. No deserialization happens, so any reply shape is
                // accepted.
                await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the request with an Accept: application/json header, an optional user agent and
        /// an optional bearer token. Any exception in here is rethrown to the caller.
        /// </summary>
        private static async Task<HttpRequestMessage> CreateHttpRequestMessageAsync(HttpMethod httpMethod, string baseAddress, string uri, IApiClientConfigProvider apiConfig, bool requiresValidAuthenticationToken)
        {
            // Covers client creation, URI building and both config provider calls, so an exception
            // from any of them reaches the caller unchanged.
            try
            {
                // Concurrent first calls may each create a client; only the first one is kept and
                // the others are disposed.
                if (_httpClient == null)
                {
                    HttpClient httpClient = new HttpClient();
                    // CompareExchange returns the previous value. A non-null result means another
                    // thread stored its client first, so this instance is never used.
                    if (Interlocked.CompareExchange(ref _httpClient, httpClient, null) != null)
                        httpClient.Dispose();
                }

                // The relative path, including any query string, is combined with the base address
                // by UrisHelper.ToFullApiUri.
                HttpRequestMessage request = new HttpRequestMessage(httpMethod, UrisHelper.ToFullApiUri(uri, baseAddress));
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // With a null config provider, the request has no user agent and no Authorization
                // header. The parameterless InternalApiClient constructor passes null here.
                if (apiConfig != null)
                {
                    string? userAgent = await apiConfig.GetUserAgentAsync().ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(userAgent))
                    {
                        // ParseAdd throws on a malformed user agent, and the catch below passes
                        // that on.
                        request.Headers.UserAgent.ParseAdd(userAgent);
                    }

                    // The flag is only passed through. What it changes about the returned token is
                    // decided by the provider.
                    string? authenticationToken = await apiConfig.GetAuthenticationTokenAsync(requiresValidAuthenticationToken).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(authenticationToken))
                    {
                        // A null or empty token leaves the request without an Authorization header
                        // rather than sending "Bearer" with no value.
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authenticationToken);
                    }
                }
                return request;
            }
            catch (Exception)
            {
                // Rethrows unchanged, so a malformed user agent surfaces from whichever public
                // method called the builder.
                throw;
            }
        }
    }
}
