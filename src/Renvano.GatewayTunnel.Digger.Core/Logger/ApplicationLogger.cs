/*
 * Posts log messages and exception texts to the core service as form-encoded requests carrying a
 * bearer token. One HttpClient, built in the static constructor, serves every call. Both methods
 * find their endpoint through ApplicationHelper and catch every exception, so logging never throws
 * into the caller. They are async void, so callers cannot await them or learn whether the post
 * went through.
 */
using System;
using System.Runtime.CompilerServices;
using Renvano.GatewayTunnel.Digger.Core.Helpers;

namespace Renvano.GatewayTunnel.Digger.Core.Logger
{
    public static class ApplicationLogger
    {
        private static readonly System.Net.Http.HttpClient _httpClient;

        static ApplicationLogger()
        {
            // A two-minute PooledConnectionLifetime replaces pooled connections from time to time,
            // so DNS changes are seen by this long-lived client; ConnectTimeout caps connection
            // setup at 10 s, inside the 30 s overall request timeout.
            var socketsHandler = new System.Net.Http.SocketsHttpHandler
            {
                PooledConnectionLifetime = TimeSpan.FromMinutes(2),
                ConnectTimeout = TimeSpan.FromSeconds(10)
            };

            _httpClient = new System.Net.Http.HttpClient(socketsHandler)
            {
                Timeout = TimeSpan.FromSeconds(30)
            };
        }

        public static async void LogMessage(string jwt, string message, [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "")
        {
            try
            {
                string url = ApplicationHelper.GetDefaultParameter("GatewayTunnel", "Log");

                var data = new System.Net.Http.FormUrlEncodedContent(new[]
                {
                    new System.Collections.Generic.KeyValuePair<string, string>("message", message)
                });

                using var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", jwt);
                request.Content = data;

                // The response status is not checked; an error status goes unnoticed, and only
                // exceptions such as timeouts reach the catch.
                await _httpClient.SendAsync(request);
            }
            catch (Exception)
            {
                // Silently fail
            }
        }
        /// <summary>
        /// Unlike LogMessage, also posts the caller's file path and member name, which the compiler
        /// fills in from the call site when they are not passed.
        /// </summary>
        public static async void LogException(string jwt, string exception, [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "")
        {
            try
            {
                string url = ApplicationHelper.GetDefaultParameter("GatewayTunnel", "LogException");

                var data = new System.Net.Http.FormUrlEncodedContent(new[]
                {
                    new System.Collections.Generic.KeyValuePair<string, string>("exception", exception),
                    new System.Collections.Generic.KeyValuePair<string, string>("filePath", filePath),
                    new System.Collections.Generic.KeyValuePair<string, string>("memberName", memberName)
                });

                using var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", jwt);
                request.Content = data;

                await _httpClient.SendAsync(request);
            }
            catch (Exception)
            {
                // Silently fail
            }
        }
    }
}
