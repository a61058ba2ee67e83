/*
 * Wraps a non-success HTTP response as an exception whose message is the numeric status and reason
 * phrase, keeping the status code and the body text for callers to inspect.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Core
{
    /// <summary>
    /// A non-success response: its status code and its body.
    /// </summary>
    public class ApiException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }
        public string Content { get; private set; }

        /// <summary>
        /// Private, so instances come only from Create, which reads the body first; a 404 with
        /// reason "Not Found" gives the message "404 (Not Found)".
        /// </summary>
        ApiException(HttpStatusCode statusCode, string reasonPhrase, string content)
            : base(string.Format("{0} ({1})", (int)statusCode, reasonPhrase))
        {
            StatusCode = statusCode;
            Content = content;
        }

        public static async Task<ApiException> Create(HttpResponseMessage response)
        {
            // A response without content leaves Content null rather than empty.
            var content = response.Content == null ? null : await response.Content.ReadAsStringAsync();
            return new ApiException(response.StatusCode, response.ReasonPhrase, content);
        }
    }
}
