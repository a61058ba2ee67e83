/*
 * Calls a JSON web API over HttpClient and turns each reply into an ApiResponse<T> holding the
 * status, raw text, parsed data, any ApiException from a failed status and any caught exception.
 * Typed methods build the URL, call a matching *WithRetries method, then read and deserialize the
 * body; most run inside Invoke, which checks connectivity and hands each result to HandleResponse.
 * Each *WithRetries call gets a new HttpClient from GetClient, repeats while the reply is 404,
 * maps a thrown exception to 408, and on 401 may call RetryLogin and send once more. Subclasses
 * steer this through the virtual members and AuthToken.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ModernHttpClient;
using Plugin.Connectivity;
using Core.Services;
using Xamarin.Forms;
using Core.Logging;
using Core.Helpers;
using System.IO;
using System.Linq;

namespace Core
{
    public class ApiClient
    {
        /// <summary>
        /// Upper bound on attempts in every *WithRetries loop; a request is only repeated while the
        /// server answers 404, so a path that stays missing is requested three times.
        /// </summary>
        public const int RetryMax = 3;
        /// <summary>
        /// Timeout given to each new HttpClient; PostWithRetries and PutWithRetries replace it with
        /// their timeout argument, which PostMediaAsync sets to 60 seconds.
        /// </summary>
        public const int DefaultTimeoutInSeconds = 20;
        public static bool LogResponses = true;
        private string _deviceId;

        /// <summary>
        /// When not blank, SetDefaultHeaders sends it as a Bearer token on every client built with
        /// default headers; since it is read when each client is built, a value changed during
        /// RetryLogin is used by the repeat that follows.
        /// </summary>
        protected string AuthToken { get; set; }

        public string DeviceId
        {
            get
            {
                // Cached only once a non-blank id is obtained; if no IDeviceId service is
                // registered the property returns null, and a blank result is returned as is, with
                // the service asked again on the next read.
                if (string.IsNullOrWhiteSpace(_deviceId))
                {
                    var deviceId = DependencyService.Get<IDeviceId>();
                    if (deviceId != null)
                    {
                        _deviceId = deviceId.GetUniqueDeviceId();
                    }
                }
                return _deviceId;
            }
        }

        protected string BaseUrl;

        /// <summary>
        /// A null baseUrl falls back to the configured BaseUrl, the same value the parameterless
        /// constructor uses. Paths are later appended to it with no separator added, so any slash
        /// between them has to come from one of the two strings.
        /// </summary>
        public ApiClient(string baseUrl)
        {
            BaseUrl = baseUrl ?? BaseConfig.Instance.BaseUrl;
        }

        public ApiClient()
        {
            BaseUrl = BaseConfig.Instance.BaseUrl;
        }


        #region Overloads

        /// <summary>
        /// Called by GetClient on each new client unless skipDefaultHeaders is set; adds every pair
        /// from GetDefaultHeaders, then sets Authorization to Bearer with AuthToken when a token is
        /// present. A null or empty header dictionary adds nothing.
        /// </summary>
        public virtual void SetDefaultHeaders(HttpClient httpClient)
        {
            var headers = GetDefaultHeaders();
            if (headers != null && headers.Count > 0)
            {
                foreach (var header in headers)
                {
                    httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
                }
            }
            if (!string.IsNullOrWhiteSpace(AuthToken))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AuthToken);
            }
        }

        /// <summary>
        /// Base hook returns null, meaning no extra headers; an override returning a dictionary has
        /// each pair added to every client built with default headers.
        /// </summary>
        public virtual Dictionary<string, string> GetDefaultHeaders()
        {
            return null;
        }

        /// <summary>
        /// Invoke calls this with every result it returns, including the NoNetwork one; the base
        /// does nothing. PostFormAsync and PostFormNoUrlEncodingAsync do not go through Invoke, so
        /// their results never reach it.
        /// </summary>
        public virtual void HandleResponse<T>(ApiResponse<T> resp)
        {
        }


        #endregion

        /// <summary>
        /// Builds a fresh client on NativeMessageHandler for each *WithRetries call, with the
        /// default timeout and, unless skipped, the default and Bearer headers; callers needing
        /// another timeout set it on the returned client before sending.
        /// </summary>
        private HttpClient GetClient(bool skipDefaultHeaders = false)
        {
            var client = new HttpClient(new NativeMessageHandler());

            client.Timeout = TimeSpan.FromSeconds(DefaultTimeoutInSeconds);
            if (!skipDefaultHeaders)
            {
                SetDefaultHeaders(client);
            }

            return client;
        }

        /// <summary>
        /// Sending may dispose or use up the content it sends, so each attempt of PostWithRetries
        /// and PutWithRetries sends a fresh copy of the body and its headers, and the original
        /// stays whole for the next attempt and the repeat after re-login.
        /// </summary>
        private static async Task<HttpContent> CopyContent(HttpContent content)
        {
            var copy = new ByteArrayContent(await content.ReadAsByteArrayAsync());
            // Content-Type and the other content headers belong to the content, not the client, so
            // they are copied too; without them a JSON body would lose application/json and a
            // multipart body its boundary on the copy.
            foreach (var header in content.Headers)
            {
                copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return copy;
        }

        /// <summary>
        /// The base version yields once to stay asynchronous and reports failure, so by default a
        /// 401 is returned as is; an override returning true makes the *WithRetries method send the
        /// request one more time.
        /// </summary>
        protected virtual async Task<bool> RetryLogin()
        {
            await Task.Yield();
            return false;
        }

        /// <summary>
        /// When the device has no connection, func is never run, no request is sent, and the caller
        /// gets Success false and NoNetwork true with default data; either way the result passes
        /// through HandleResponse before being returned. Exceptions from func are not caught here,
        /// so each caller's lambda catches its own.
        /// </summary>
        private async Task<ApiResponse<T>> Invoke<T>(Func<Task<ApiResponse<T>>> func)
        {
            ApiResponse<T> response;
            if (CrossConnectivity.Current.IsConnected)
            {
                response = await func.Invoke();
                HandleResponse<T>(response);
                return response;
            }
            response = new ApiResponse<T>() { Data = default(T), Success = false, NoNetwork = true };
            HandleResponse(response);
            return response;
        }

        #region GET
        public async Task<ApiResponse<T>> GetAsync<T>(string url, bool skipDefaultHeaders = false)
        {
            return await Invoke<T>(async () =>
            {
                string responseText = null;
                try
                {
                    var responseData = default(T);
                    // A url starting with http is used as given; anything else is appended to
                    // BaseUrl, so "items/5" becomes BaseUrl followed directly by "items/5". The
                    // check is ordinal and case-sensitive, so a url starting with "HTTP" is
                    // treated as a path.
                    string fullUrl = url.StartsWith("http", StringComparison.Ordinal) ? url : string.Format("{0}{1}", BaseUrl, url);

                    // skipDefaultHeaders goes in the fifth position; SkipAuthFailureRetry and
                    // isRetryAfterLogin stay false, so a 401 can lead to one RetryLogin.
                    var response = await GetWithRetries(fullUrl, RetryMax, false, false, skipDefaultHeaders);
                    ApiException apiException = null;
                    // On a failed status the body is left to ApiException.Create, Data stays
                    // default and RawResult stays null.
                    if (!response.IsSuccessStatusCode)
                    {
                        apiException = await ApiException.Create(response);
                    }
                    else
                    {
                        responseText = await response.Content.ReadAsStringAsync();
                        try
                        {
                            responseData = JsonConvert.DeserializeObject<T>(responseText);
                        }
                        catch
                        {
                            // When the body does not parse as T, the text from its first brace on
                            // is read as an ErrorResponse: for x{"messages":["Denied"]} startIndex
                            // is 1 and an InvalidOperationException with message Denied is thrown.
                            // With no brace or no messages the original parse error is rethrown;
                            // either way the outer catch returns it, with RawResult holding the
                            // trimmed text.
                            int startIndex = responseText.IndexOf("{");
                            if (startIndex > -1)
                            {
                                responseText = responseText.Substring(startIndex);
                                var error = JsonConvert.DeserializeObject<ErrorResponse>(responseText);
                                if (error.messages.Count > 0)
                                {
                                    throw new InvalidOperationException(error.messages[0]);
                                }
                            }
                            throw;
                        }
                    }
                    return new ApiResponse<T>()
                    {
                        Success = response.IsSuccessStatusCode,
                        Data = responseData,
                        RawResult = responseText,
                        StatusCode = response != null ? response.StatusCode : HttpStatusCode.BadGateway,
                        APIException = apiException
                    };
                }
                catch (Exception ex)
                {
                    // Any exception in the lambda ends here and is returned as Success false with
                    // the exception and whatever text had been read.
                    Logger.LogException(ex, "GetAsync");
                    return new ApiResponse<T>() { Exception = ex, Success = false, RawResult = responseText };
                }
            });
        }


        /// <summary>
        /// Does not go through Invoke, so there is no connectivity check or HandleResponse call.
        /// url is a format string filled from p, then appended to BaseUrl; a failed status gives
        /// null.
        /// </summary>
        public async Task<ImageSource> GetImageAsync(string url, params object[] p)
        {
            var fullUrl = string.Format("{0}{1}", BaseUrl, string.Format(url, p));
            var response = await GetWithRetries(fullUrl, RetryMax);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            var stream = await response.Content.ReadAsStreamAsync();
            // The factory returns the same stream object each time it is called rather than
            // reading the response again.
            return ImageSource.FromStream(() => stream);
        }

        /// <summary>
        /// Returns the raw response and does not throw for a failed request: a thrown exception
        /// becomes a 408 RequestTimeout response. The loop is bounded by RetryMax, while retries is
        /// only passed on to the repeat after re-login.
        /// </summary>
        public async Task<HttpResponseMessage> GetWithRetries(string fullUrl, int retries = RetryMax, bool SkipAuthFailureRetry = false, bool isRetryAfterLogin = false, bool skipDefaultHeaders = false)
        {
            var httpClient = GetClient(skipDefaultHeaders);
            Logger.Trace("CALLING : " + fullUrl, "GetWithRetries");
            HttpResponseMessage response = null;
            for (int ii = 0; ii < RetryMax; ii++)
            {
                try
                {
                    response = await httpClient.GetAsync(fullUrl);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "GetWithRetries");
                    response = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                    break;
                }

                // Only a 404 leads to another attempt; any other status, success or failure, ends
                // the loop, so a 500 is returned after one try.
                if (response != null && response.StatusCode != HttpStatusCode.NotFound)
                {
                    break;
                }
            }
            // A 401 triggers RetryLogin only on a first pass that did not opt out; the repeat is
            // made with isRetryAfterLogin true, so at most one re-login happens per call.
            if (response != null && response.StatusCode == HttpStatusCode.Unauthorized && !isRetryAfterLogin && !SkipAuthFailureRetry)
            {
                bool success = await RetryLogin();
                if (success)
                {
                    // skipDefaultHeaders is not passed, so the repeat is built with the default
                    // headers and the Bearer token whatever the first call used.
                    return await GetWithRetries(fullUrl, retries, SkipAuthFailureRetry, true);
                }
            }
            return response;

        }


        #endregion GET

        #region DELETE
        /// <summary>
        /// url is a format string filled from p before BaseUrl is prepended, so a literal brace in
        /// the path has to be doubled. Reply handling matches GetAsync, including the fallback to
        /// the first error message when the body does not parse as T.
        /// </summary>
        public async Task<ApiResponse<T>> DeleteAsync<T>(string url, params object[] p)
        {
            return await Invoke<T>(async () =>
            {
                string responseText = null;
                try
                {
                    var responseData = default(T);
                    string fullUrl = string.Format("{0}{1}", BaseUrl, string.Format(url, p));

                    var response = await DeleteWithRetries(fullUrl, RetryMax);
                    ApiException apiException = null;
                    if (!response.IsSuccessStatusCode)
                    {
                        apiException = await ApiException.Create(response);
                    }
                    else
                    {
                        responseText = await response.Content.ReadAsStringAsync();
                        try
                        {
                            responseData = JsonConvert.DeserializeObject<T>(responseText);
                        }
                        catch
                        {
                            int startIndex = responseText.IndexOf("{");
                            if (startIndex > -1)
                            {
                                responseText = responseText.Substring(startIndex);
                                var error = JsonConvert.DeserializeObject<ErrorResponse>(responseText);
                                if (error.messages.Count > 0)
                                {
                                    throw new InvalidOperationException(error.messages[0]);
                                }
                            }
                            throw;
                        }
                    }
                    return new ApiResponse<T>()
                    {
                        Success = response.IsSuccessStatusCode,
                        Data = responseData,
                        RawResult = responseText,
                        StatusCode = response != null ? response.StatusCode : HttpStatusCode.BadGateway,
                        APIException = apiException
                    };
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "DeleteAsync");
                    return new ApiResponse<T>() { Exception = ex, Success = false, RawResult = responseText };
                }
            });
        }

        /// <summary>
        /// Same attempt, 404, 408 and 401 rules as GetWithRetries, always with default headers.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteWithRetries(string fullUrl, int retries = RetryMax, bool SkipAuthFailureRetry = false, bool isRetryAfterLogin = false)
        {
            var httpClient = GetClient();
            Logger.Trace("CALLING : " + fullUrl, "DeleteWithRetries");
            HttpResponseMessage response = null;
            for (int ii = 0; ii < RetryMax; ii++)
            {
                try
                {
                    response = await httpClient.DeleteAsync(fullUrl);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "DeleteWithRetries");
                    response = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                    break;
                }

                if (response != null && response.StatusCode != HttpStatusCode.NotFound)
                {
                    break;
                }
            }
            if (response != null && response.StatusCode == HttpStatusCode.Unauthorized && !isRetryAfterLogin && !SkipAuthFailureRetry)
            {
                bool success = await RetryLogin();
                if (success)
                {
                    return await DeleteWithRetries(fullUrl, retries, SkipAuthFailureRetry, true);
                }
            }
            return response;

        }

        #endregion DELETE


        #region POST
        public async Task<ApiResponse<T>> PostAsync<T>(string url, object data)
        {
            return await Invoke<T>(async () =>
            {
                string responseText = string.Empty;
                try
                {
                    string fullUrl = string.Format("{0}{1}", BaseUrl, url);
                    // A null body sends an empty string, a string body is sent unchanged as
                    // ready-made JSON, and any other object is serialized with Json.NET; the
                    // content type is application/json in every case.
                    HttpContent postData = new StringContent(data == null ? string.Empty : data is string ? data as string : JsonConvert.SerializeObject(data));
                    postData.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");

                    // Defaults apply: up to three attempts, a 401 may trigger RetryLogin, and the
                    // default timeout.
                    var response = await PostWithRetries(fullUrl, postData);

                    T result = default(T);
                    ApiException apiException = null;
                    if (!response.IsSuccessStatusCode)
                    {
                        apiException = await ApiException.Create(response);
                    }
                    else
                    {
                        responseText = await response.Content.ReadAsStringAsync();

                        // When T is string the raw text is returned without parsing; otherwise a
                        // body that is not valid JSON for T throws and is reported through the
                        // catch below, with no error-message fallback as in GetAsync.
                        if (typeof(T) == typeof(string))
                            result = (T)(object)responseText;
                        else
                            result = JsonConvert.DeserializeObject<T>(responseText);
                    }

                    return new ApiResponse<T>()
                    {
                        Success = response.IsSuccessStatusCode,
                        Data = result,
                        RawResult = responseText,
                        StatusCode = response != null ? response.StatusCode : HttpStatusCode.BadGateway,
                        APIException = apiException
                    };
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "PostAsync");
                    return new ApiResponse<T>() { Exception = ex, Success = false, RawResult = responseText };
                }
            });
        }

        /// <summary>
        /// Builds form fields from the runtime properties marked with DataMemberAttribute, keyed by
        /// the property name and valued by ToString. The query is lazy, so values are read only
        /// when the content is built inside the overload's try; a null value there throws and comes
        /// back as a failed ApiResponse.
        /// </summary>
        public async Task<ApiResponse<T>> PostFormAsync<T>(string url, object dataObj)
        {
            var nameValueCollection = dataObj.GetType().GetRuntimeProperties().Where(prop => prop.IsDefined(typeof(DataMemberAttribute), false)).Select(p => new KeyValuePair<string, string>(p.Name, p.GetValue(dataObj).ToString()));
            return await PostFormAsync<T>(url, nameValueCollection);
        }

        public async Task<ApiResponse<T>> PostFormNoUrlEncodingAsync<T>(string url, object dataObj)
        {
            // Same field selection, but properties whose value is null are left out instead of
            // reaching ToString.
            var nameValueCollection = dataObj.GetType().GetRuntimeProperties().Where(prop => prop.IsDefined(typeof(DataMemberAttribute), false)).Where(p => p.GetValue(dataObj) != null).Select(p => new KeyValuePair<string, string>(p.Name, p.GetValue(dataObj, null).ToString()));
            return await PostFormNoUrlEncodingAsync<T>(url, nameValueCollection);
        }

        /// <summary>
        /// Runs outside Invoke, so it neither checks connectivity nor calls HandleResponse. isLogin
        /// is passed as SkipAuthFailureRetry, so a 401 on a login post is returned without calling
        /// RetryLogin.
        /// </summary>
        public async Task<ApiResponse<T>> PostFormAsync<T>(string url, IEnumerable<KeyValuePair<string, string>> nameValueCollection, bool isLogin = false, int timeout = DefaultTimeoutInSeconds)
        {
            string responseText = null;
            try
            {
                T result = default(T);
                string fullUrl = string.Format("{0}{1}", BaseUrl, url);
                var postData = new FormUrlEncodedContent(nameValueCollection);
                // timeout replaces the client's default; FormUrlEncodedContent URL-encodes every
                // key and value.
                var response = await PostWithRetries(fullUrl, postData, RetryMax, isLogin, false, timeout);
                ApiException apiException = null;
                if (!response.IsSuccessStatusCode)
                {
                    apiException = await ApiException.Create(response);
                }
                else
                {
                    responseText = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<T>(responseText);
                }

                return new ApiResponse<T>()
                {
                    Success = response.IsSuccessStatusCode,
                    Data = result,
                    RawResult = responseText,
                    StatusCode = response != null ? response.StatusCode : HttpStatusCode.BadGateway,
                    APIException = apiException
                };
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "PostFormAsync");
                return new ApiResponse<T>() { Exception = ex, Success = false, RawResult = responseText };
            }
        }


        public async Task<ApiResponse<T>> PostFormNoUrlEncodingAsync<T>(string url, IEnumerable<KeyValuePair<string, string>> nameValueCollection, bool isLogin = false)
        {
            string responseText = string.Empty;
            try
            {
                T result = default(T);
                string fullUrl = string.Format("{0}{1}", BaseUrl, url);
                // The body comes from NonUrlEncodedFormHttpHelper; as with PostFormAsync, isLogin
                // stops a 401 from calling RetryLogin, and there is no Invoke around the call.
                var postData = NonUrlEncodedFormHttpHelper.GetNonUrlEncodedContent(nameValueCollection);
                var response = await PostWithRetries(fullUrl, postData, RetryMax, isLogin);
                ApiException apiException = null;
                if (!response.IsSuccessStatusCode)
                {
                    apiException = await ApiException.Create(response);
                }
                else
                {
                    responseText = await response.Content.ReadAsStringAsync();
                    try
                    {
                        result = JsonConvert.DeserializeObject<T>(responseText);
                    }
                    catch
                    {
                        // A success body that is not valid JSON for T becomes an ApiException
                        // instead of a thrown error, while Success still follows the status code,
                        // so the result can be Success true with APIException set and Data
                        // default.
                        apiException = await ApiException.Create(response);
                    }
                }

                return new ApiResponse<T>()
                {
                    Success = response.IsSuccessStatusCode,
                    Data = result,
                    RawResult = responseText,
                    StatusCode = response != null ? response.StatusCode : HttpStatusCode.BadGateway,
                    APIException = apiException
                };
            }
            catch (Exception ex)
            {

                Logger.LogException(ex, "PostFormNoUrlEncodingAsync");
                return new ApiResponse<T>() { Exception = ex, Success = false, RawResult = responseText };
            }

        }

        /// <summary>
        /// Uploads one stream as a multipart file part named file, plus optional text fields, to
        /// StorageUrl rather than BaseUrl. It sends with skipDefaultHeaders, so neither
        /// GetDefaultHeaders nor the Bearer token is applied on the first pass, and with a 60
        /// second timeout.
        /// </summary>
        public async Task<ApiResponse<T>> PostMediaAsync<T>(string url, Stream data, MediaTypes mediaType, string mediaName, IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            return await Invoke<T>(async () =>
            {
                var responseText = string.Empty;
                try
                {
                    string fullUrl = string.Format("{0}{1}", BaseConfig.Instance.StorageUrl, url);
                    var content = new MultipartFormDataContent();

                    if (nameValueCollection != null)
                    {
                        foreach (var item in nameValueCollection)
                        {
                            // Each field becomes its own form-data part with a quoted name; its
                            // content type is cleared after adding, so the part goes out with no
                            // Content-Type header.
                            var value = new StringContent(item.Value);
                            value.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
                            value.Headers.ContentDisposition.Name = '"' + item.Key + '"';
                            content.Add(value);
                            value.Headers.ContentType = null;
                        }
                    }


                    // A name already holding a quote is kept as given; otherwise it is wrapped, so
                    // photo.png is sent as "photo.png".
                    if (!mediaName.Contains("\""))
                    {
                        mediaName = '"' + mediaName + '"';
                    }

                    // The stream is rewound before reading, so it must support seeking; a stream
                    // that does not makes this throw, which the catch below returns as a failed
                    // result.
                    data.Position = 0;
                    var fileContent = new StreamContent(data);
                    // Any media type other than AudioWav is sent as image/png.
                    var contentType = mediaType == MediaTypes.AudioWav ? "audio/wav" : "image/png";
                    fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
                    content.Add(fileContent, '"' + "file" + '"', mediaName);
                    // Name and filename are set on the part's own Content-Disposition, with
                    // filename* cleared so only the quoted filename is sent.
                    fileContent.Headers.ContentDisposition.FileNameStar = null;
                    fileContent.Headers.ContentDisposition.Name = '"' + "file" + '"';
                    fileContent.Headers.ContentDisposition.FileName = mediaName;

                    ApiException apiException = null;

                    // CopyContent buffers the whole multipart body, file included, into memory for
                    // every attempt.
                    var response = await PostWithRetries(fullUrl, content, RetryMax, timeout: 60, skipDefaultHeaders: true);
                    T result = default(T);
                    if (!response.IsSuccessStatusCode)
                    {
                        apiException = await ApiException.Create(response);
                    }
                    else
                    {
                        responseText = await response.Content.ReadAsStringAsync();

                        if (typeof(T) == typeof(string))
                            result = (T)(object)responseText;
                        else
                            result = JsonConvert.DeserializeObject<T>(responseText);
                    }

                    return new ApiResponse<T>()
                    {
                        Success = response.IsSuccessStatusCode,
                        Data = result,
                        RawResult = responseText,
                        StatusCode = response != null ? response.StatusCode : HttpStatusCode.BadGateway,
                        APIException = apiException
                    };
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "PostFormNoUrlEncodingAsync");
                    return new ApiResponse<T>() { Exception = ex, Success = false, RawResult = responseText };
                }
            });
        }

        /// <summary>
        /// Post counterpart of GetWithRetries: up to RetryMax attempts while the reply is 404, an
        /// exception becomes 408 and ends the loop, and a 401 may lead to one RetryLogin and a
        /// single repeat. content itself is never sent, only copies, so the repeat can send it
        /// again.
        /// </summary>
        public async Task<HttpResponseMessage> PostWithRetries(string fullUrl, HttpContent content, int retries = RetryMax, bool SkipAuthFailureRetry = false, bool isRetryAfterLogin = false, int timeout = DefaultTimeoutInSeconds, bool skipDefaultHeaders = false)
        {

            var client = GetClient(skipDefaultHeaders);
            // Set after GetClient so the caller's timeout replaces the default; it applies to each
            // attempt separately.
            client.Timeout = TimeSpan.FromSeconds(timeout);
            Logger.Trace("CALLING : " + fullUrl, "PostWithRetries");
            HttpResponseMessage response = null;
            for (int ii = 0; ii < RetryMax; ii++)
            {
                try
                {
                    // Every attempt posts the same body, copied from content.
                    response = await client.PostAsync(fullUrl, await CopyContent(content));
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "PostWithRetries");
                    response = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                    break;
                }
                // response is always set by this point, since the first pass assigns either the
                // reply or a 408 response.
                if (response.StatusCode != HttpStatusCode.NotFound)
                {
                    break;
                }

            }
            if (response.StatusCode == HttpStatusCode.Unauthorized && !isRetryAfterLogin && !SkipAuthFailureRetry)
            {
                bool success = await RetryLogin();
                if (success)
                {
                    // The repeat passes timeout but not skipDefaultHeaders, so it is sent with the
                    // default headers and the current AuthToken even when the first attempt
                    // skipped them.
                    return await PostWithRetries(fullUrl, content, retries, SkipAuthFailureRetry, true, timeout);
                }
            }

            return response;
        }
        #endregion POST

        #region PUT



        /// <summary>
        /// Same rules as PostWithRetries, with default headers always applied.
        /// </summary>
        public async Task<HttpResponseMessage> PutWithRetries(string fullUrl, HttpContent content, int retries = RetryMax, bool SkipAuthFailureRetry = false, bool isRetryAfterLogin = false, int timeout = DefaultTimeoutInSeconds)
        {

            var client = GetClient();
            client.Timeout = TimeSpan.FromSeconds(timeout);
            Logger.Trace("CALLING : " + fullUrl, "PutWithRetries");
            HttpResponseMessage response = null;
            for (int ii = 0; ii < RetryMax; ii++)
            {
                try
                {
                    response = await client.PutAsync(fullUrl, await CopyContent(content));
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "PutWithRetries");
                    // There is no break here, but 408 is not 404, so the check below ends the loop
                    // on the same pass.
                    response = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                }
                if (response.StatusCode != HttpStatusCode.NotFound)
                {
                    break;
                }

            }
            if (response.StatusCode == HttpStatusCode.Unauthorized && !isRetryAfterLogin && !SkipAuthFailureRetry)
            {
                bool success = await RetryLogin();
                if (success)
                {
                    return await PutWithRetries(fullUrl, content, retries, SkipAuthFailureRetry, true, timeout);
                }
            }

            return response;
        }

        public async Task<ApiResponse<T>> PutAsync<T>(string url, object data)
        {
            return await Invoke<T>(async () =>
           {
               string responseText = null;
               try
               {

                   string fullUrl = string.Format("{0}{1}", BaseUrl, url);
                   // Unlike PostAsync, a string body is serialized too, so abc is sent as the JSON
                   // string literal "abc" with its quotes; null sends an empty body.
                   HttpContent postData = new StringContent(data == null ? string.Empty : JsonConvert.SerializeObject(data));

                   postData.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");

                   var response = await PutWithRetries(fullUrl, postData);

                   T result = default(T);
                   ApiException apiException = null;
                   if (!response.IsSuccessStatusCode)
                   {
                       apiException = await ApiException.Create(response);
                   }
                   else
                   {
                       responseText = await response.Content.ReadAsStringAsync();

                       // Same handling as PostAsync: a string T gets the raw text, other types are
                       // parsed, and a parse error is caught below.
                       if (typeof(T) == typeof(string))
                           result = (T)(object)responseText;
                       else
                           result = JsonConvert.DeserializeObject<T>(responseText);

                   }

                   return new ApiResponse<T>()
                   {
                       Success = response.IsSuccessStatusCode,
                       Data = result,
                       RawResult = responseText,
                       StatusCode = response != null ? response.StatusCode : HttpStatusCode.BadGateway,
                       APIException = apiException
                   };
               }
               catch (Exception ex)
               {
                   Logger.LogException(ex, "PutAsync");
                   return new ApiResponse<T>() { Exception = ex, Success = false, RawResult = responseText };
               }
           });
        }
        #endregion PUT

        /// <summary>
        /// Shape read from the part of a GET or DELETE body after its first brace when that body
        /// does not parse as T; only messages is read, and its first entry becomes the exception
        /// message.
        /// </summary>
        class ErrorResponse
        {
            public bool isSuccessful { get; set; } = true;
            public List<string> messages { get; set; }
        }

    }
}
