using System;
using System.Net;

namespace Core
{
    /// <summary>
    /// Result of an ApiClient call. Success follows the status; NoNetwork means nothing was sent.
    /// </summary>
    public class ApiResponse<T>
    {
        public bool Success { get; set; }
        public T Data { get; set; }
        public string RawResult { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>
        /// Set for a non-success status, with the response body.
        /// </summary>
        public ApiException APIException { get; set; }
        /// <summary>
        /// Set when the call itself failed, for example when the body did not parse.
        /// </summary>
        public Exception Exception { get; set; }
        public bool NoNetwork { get; set; }
    }
}
