/*
 * Sends HTTP requests to a service path on the base address held by a ScoutHttpConnection and
 * returns the response body as bytes. Most failures are reported to the connection and yield an
 * empty array instead of an exception. SendData builds a RequestState for each attempt and loops
 * while an attempt sets RetryOnConnectionSwitch, which happens when a WebException leads the
 * cluster connection to switch address. CreateRequest sets headers and writes the body;
 * GetResponse reads the answer, maps failures to status codes and may retry after a relogin. A
 * failure reported as InternalServerError is thrown as ScoutException. A static counter of
 * in-flight requests, shared by all instances, lets pings be skipped while other requests run.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Diagnostics;
using System.Net.Sockets;
using System.Security;
using System.Threading;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Logging;

namespace Scout.Infrastructure.Net.ScoutHttp
{
    internal sealed class ScoutHttpSocket
    {
        #region Fields

        /// <summary>
        /// Slashes are trimmed at both ends in the constructor, so it can be joined between single
        /// slashes.
        /// </summary>
        private readonly String _serviceUri;

        /// <summary>
        /// Признак того, что это обращение к сервису авторизации
        /// </summary>
        private readonly Boolean _isAuthorizer;
        /// <summary>
        /// Static, so it counts SendData calls in progress across every socket in the process.
        /// </summary>
        private static Int32 _activeRequestsCount;

        #endregion

        #region Properties

        public ScoutHttpConnection Connection { get; }
        /// <summary>
        /// Used when SendData is called without its own timeout.
        /// </summary>
        public TimeSpan? Timeout { get; set; }

        #endregion

        #region Methods

        public ScoutHttpSocket(ScoutHttpConnection connection, String uri, Boolean isAuthorizer)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            Connection = connection;
            
            // For example, "/api/v1/" becomes "api/v1". Null stays null and is left out of the
            // request path.
            _serviceUri = uri?.TrimStart('/').TrimEnd('/');

            _isAuthorizer = isAuthorizer;
        }

        /// <summary>
        /// Holds one attempt's inputs. SendData creates a new instance per loop pass, so TriesCount
        /// and the stopwatch are per attempt.
        /// </summary>
        private sealed class RequestState
        {
            public readonly Uri BaseUri;
            public readonly String MethodUri;
            public readonly String FullRequestUri;
            public readonly String MethodType;
            public readonly String ContentType;
            public readonly byte[] Data;
            public readonly TimeSpan? Timeout;
            public readonly Int32 TriesCount;
            public readonly Stopwatch RequestStopwatch;
            /// <summary>
            /// The only mutable field. CreateRequest or GetResponse sets it after a connection
            /// switch, and SendData reads it to decide whether to loop again.
            /// </summary>
            public Boolean RetryOnConnectionSwitch;

            public RequestState(Uri baseUri, String methodUri, String fullRequestUri, String methodType, String contentType, byte[] data, TimeSpan? timeout, Int32 triesCount, Stopwatch requestStopwatch)
            {
                MethodUri = methodUri;
                BaseUri = baseUri;
                FullRequestUri = fullRequestUri;
                MethodType = methodType;
                ContentType = contentType;
                Data = data;
                Timeout = timeout;
                TriesCount = triesCount;
                RequestStopwatch = requestStopwatch;
            }
        }

        public byte[] SendData(String uri, String method, byte[] data, String contentType, TimeSpan? timeout = null)
        {
            String methodUri = uri?.TrimStart('/') ?? String.Empty;
            // While any request is running, a ping returns an empty array without contacting the
            // server. The ping's own increment happens after this check.
            if (_activeRequestsCount != 0 && methodUri == "ping") return new byte[0];

            // Incremented before the try block, so the decrement in finally pairs with it even
            // when an attempt throws.
            Interlocked.Increment(ref _activeRequestsCount);

            try
            {
                Int32 triesCount = 0;

                byte[] result;
                RequestState fullState;

                do
                {
                    triesCount++;

                    // Re-read on each attempt, because a connection switch changes the address the
                    // next attempt should use.
                    Uri baseUri = Connection?.Uri;
                    // With base B, service path "api" and method "ping", the result is
                    // "B/api/ping". With no service path it is "B/ping".
                    String fullRequestUri = !String.IsNullOrEmpty(_serviceUri)
                        ? $"{baseUri.OriginalString}/{_serviceUri}/{methodUri}"
                        : $"{baseUri.OriginalString}/{methodUri}";

                    // The timeout passed to SendData takes precedence over the Timeout property.
                    fullState = new RequestState(baseUri, methodUri, fullRequestUri, method, contentType, data, timeout ?? Timeout, triesCount, Stopwatch.StartNew());

                    result = SendDataInternal(fullState);

                } while (fullState.RetryOnConnectionSwitch);

                return result;
            }
            finally
            {
                Interlocked.Decrement(ref _activeRequestsCount);
            }
        }

        private byte[] SendDataInternal(RequestState state)
        {
            var request = CreateRequest(state);
            // After a switch during creation, an empty array is returned and the loop in SendData
            // sends again.
            if (state.RetryOnConnectionSwitch) return new byte[0];

            // Null here means the failure has already been reported to the connection.
            if (request == null)
                return new byte[0];

            // The first response attempt may relogin once on authorization-type failures.
            var result = GetResponse(request, state, tryReloginOnForbidden: true);
            if (state.RetryOnConnectionSwitch) return new byte[0];

            state.RequestStopwatch.Stop();
            // The stopwatch covers request creation, the response and any relogin retry. Attempts
            // over 10 seconds are logged as warnings.
            if (state.RequestStopwatch.Elapsed > TimeSpan.FromSeconds(10))
            {
                String performanceMessage = $"#performance Подозрительно долгий запрос \"{request.RequestUri}\", время выполнения заняло {state.RequestStopwatch.Elapsed}.";
                LogManager.ExceptionLog?.Warning(performanceMessage);
            }

            return result;
        }

        private HttpWebRequest CreateRequest(RequestState state)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(state.FullRequestUri);

                // Converted to whole milliseconds, so 30 s becomes 30000.
                if (state.Timeout.HasValue)
                    request.Timeout = (Int32)state.Timeout.Value.TotalMilliseconds;

                // Не инициализируем запрос при запросе резервности
                if (state.MethodUri == "ping") return request;


                // Only non-ping requests get here. Pings go out with WebRequest defaults: method
                // GET, no session header and no body.
                request.UseDefaultCredentials = true;
                request.Proxy.Credentials = CredentialCache.DefaultCredentials;
                
                // A null method falls back to POST.
                request.Method = state.MethodType ?? "POST"; // Как правило всем методом является GET или POST
                
                // The session header is added only when the connection uses authorization and
                // holds a non-empty session id.
                if (Connection?.UseAuthorization == true)
                {
                    String sessionId = Connection.GetCurrentSession()?.SessionId;
                    if (!String.IsNullOrEmpty(sessionId))
                        request.Headers["ScoutAuthorization"] = sessionId;
                }

                // The body is written here, so a failure while opening the request stream surfaces
                // as a WebException in the catch below, where it may trigger a connection switch.
                if (state.Data != null)
                {
                    if (!String.IsNullOrEmpty(state.ContentType))
                        request.ContentType = state.ContentType;

                    request.ContentLength = state.Data.Length;
                    var stream = request.GetRequestStream();
                    stream.Write(state.Data, 0, state.Data.Length);
                    stream.Close();
                }
                else
                {
                    // A zero length is set explicitly when there is no data.
                    request.ContentLength = 0;
                }

                return request;
            }
            catch (UriFormatException e)
            {
                state?.RequestStopwatch?.Stop();
                NotifyFailure(HttpStatusCode.BadRequest, e);
                return null;
            }
            catch (WebException e)
            {
                state?.RequestStopwatch?.Stop();
                // On a successful switch, the flag is set and null is returned; SendDataInternal
                // sees the flag and the loop retries on the new address.
                if (TrySwitchConnection(e, state))
                {
                    state.RetryOnConnectionSwitch = true;
                    return null;
                }
                // Creation failures that cannot switch are reported to the connection as
                // NotAcceptable.
                NotifyFailure(HttpStatusCode.NotAcceptable, e);
                return null;
            }
        }

        private byte[] GetResponse(HttpWebRequest request, RequestState state, Boolean tryReloginOnForbidden)
        {
            if (request == null)
                return new byte[0];

            if (Connection == null)
                return new byte[0];

            // Non-authorizer requests first ask the connection to check itself and report
            // NotAcceptable if that fails. Authorizer requests skip this check.
            if (!_isAuthorizer && !Connection.CheckConnection())
            {
                NotifyFailure(HttpStatusCode.NotAcceptable);
                return new byte[0];
            }

            HttpWebResponse response = null;
            try
            {
                // HttpWebRequest throws WebException for protocol errors, with the response
                // attached, so error statuses are handled in the WebException catch.
                response = (HttpWebResponse)request.GetResponse();

                var result = ReadBytesToEnd(response.GetResponseStream());

                // Statuses that do not throw but are neither 200 nor 201, such as 204, are turned
                // into a WebException here. The catch below then handles it with that response.
                if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Created)
                    throw new WebException(response.StatusDescription, null, WebExceptionStatus.UnknownError, response);

                // Соединение успешно
                NotifySuccess();
                return result;
            }
            catch (IOException e)
            {
                // Read or stream failures are reported as BadRequest.
                state?.RequestStopwatch?.Stop();
                NotifyFailure(HttpStatusCode.BadRequest, e);
                return new byte[0];
            }
            catch (SecurityException e)
            {
                state?.RequestStopwatch?.Stop();
                if (TrySwitchConnection(e, state))
                {
                    state.RetryOnConnectionSwitch = true;
                    return new byte[0];
                }
                // Reported to the connection as Unauthorized.
                NotifyFailure(HttpStatusCode.Unauthorized, e);
                return new byte[0];
            }
            catch (WebException e)
            {
                state?.RequestStopwatch?.Stop();
                if (TrySwitchConnection(e, state))
                {
                    state.RetryOnConnectionSwitch = true;
                    return new byte[0];
                }

                // Null when no HTTP response arrived, for example on a failed connect or a
                // timeout.
                response = (HttpWebResponse)e.Response;

                // Without a response the code defaults to BadGateway. It is refined below to
                // ServiceUnavailable for a refused connection and to RequestTimeout for a timeout.
                HttpStatusCode statusCode = (response?.StatusCode) ?? HttpStatusCode.BadGateway;

                if (response == null && 
                    e.InnerException is SocketException && 
                    ((SocketException)e.InnerException).SocketErrorCode == SocketError.ConnectionRefused)
                    statusCode = HttpStatusCode.ServiceUnavailable;

                if (response == null && e.Status == WebExceptionStatus.Timeout)
                    statusCode = HttpStatusCode.RequestTimeout;

                // For 403, 401, 502 or 406 on a non-authorizer request, TryRelogin decides the
                // outcome. True rebuilds the request and retries once with relogin disabled. Null
                // retries with relogin still allowed. False falls through and reports the failure.
                if (!_isAuthorizer && tryReloginOnForbidden)
                {
                    if (statusCode == HttpStatusCode.Forbidden
                        || statusCode == HttpStatusCode.Unauthorized
                        || statusCode == HttpStatusCode.BadGateway
                        || statusCode == HttpStatusCode.NotAcceptable)
                    {
                        SessionCookie session;
                        var reloginResult = Connection?.TryRelogin(out session);

                        if (reloginResult != null)
                        {
                            if (reloginResult == true)
                            {
                                // CreateRequest may return null, and GetResponse then returns an
                                // empty array at once.
                                var newRequest = CreateRequest(state);
                                return GetResponse(newRequest, state, false);
                            }
                        }
                        else
                        {
                            var newRequest = CreateRequest(state);
                            return GetResponse(newRequest, state, tryReloginOnForbidden: true);
                        }
                    }
                }

                // Gets a readable error text from the response body or status description, if one
                // applies.
                String message = GetResponseMessage(response, statusCode);

                NotifyFailure(statusCode, e, message);
                return new byte[0];
            }
            finally
            {
                try
                {
                    // Also closes a response taken from the exception. Errors from closing are
                    // swallowed so they do not replace the result.
                    if (response != null)
                        response.Close();
                }
                catch (Exception)
                {
                    // Операция над закрытым потоком
                }
            }
        }

        /// <summary>
        /// InternalServerError is thrown as ScoutException instead of being passed to the
        /// connection. When called from a catch block, the exception leaves GetResponse after its
        /// finally block runs.
        /// </summary>
        private void NotifyFailure(HttpStatusCode statusCode, Exception exception = null, String message = null)
        {
            if (statusCode == HttpStatusCode.InternalServerError)
                throw new ScoutException(message, exception, true);

            Connection?.NotifyFailure(statusCode, exception, message);
        }

        private void NotifySuccess()
        {
            Connection?.NotifySuccess();
        }

        /// <summary>
        /// Returns null for 502, 404, 503 and 408 and when there is no response. Otherwise it reads
        /// the body as UTF-8 and falls back to the status description for empty or markup bodies.
        /// </summary>
        private static String GetResponseMessage(HttpWebResponse response, HttpStatusCode statusCode)
        {
            if (statusCode == HttpStatusCode.BadGateway ||
                statusCode == HttpStatusCode.NotFound ||
                statusCode == HttpStatusCode.ServiceUnavailable ||
                statusCode == HttpStatusCode.RequestTimeout)
                return null;

            if (response == null)
                return null;

            try
            {
                var message = String.Empty;

                // ContentLength is -1 when the server sends no length, so a body without a length
                // header is not read and the status description is used.
                if (response.ContentLength > 0)
                {
                    var bytes = ReadBytesToEnd(response.GetResponseStream());
                    if (bytes == null)
                        return null;

                    message = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                }

                // A body starting with '<' after trimming spaces and a byte order mark is replaced
                // by the status description. A body of only spaces trims to an empty string, so
                // indexing it throws and the catch makes the method return null.
                if (String.IsNullOrEmpty(message) || message.TrimStart(' ', '\uFEFF')[0] == '<') // BOM handling (http://en.wikipedia.org/wiki/Byte_order_mark)
                    message = response.StatusDescription;

                return message;
            }
            catch (Exception)
            {
                // операция над закрытым дескриптором
            }

            return null;
        }

        /// <summary>
        /// Reads in 4096-byte chunks until Read returns 0. A null stream yields an empty array, and
        /// the stream itself is not disposed here.
        /// </summary>
        private static byte[] ReadBytesToEnd(Stream stream)
        {
            if (stream == null)
                return new byte[0];

            var bytes = new byte[4096];

            using (var mem = new MemoryStream())
            {
                Int32 count;
                do
                {
                    count = stream.Read(bytes, 0, bytes.Length);
                    if (count > 0)
                        mem.Write(bytes, 0, count);
                } while (count > 0);

                return mem.ToArray();
            }
        }

        /// <summary>
        /// Returns true only when the exception is a WebException, the connection is a cluster
        /// connection with attempts left, and the connection switched away from this attempt's base
        /// address. Successful switches are logged with the exception details.
        /// </summary>
        private Boolean TrySwitchConnection(Exception exception, RequestState requestState)
        {
            ScoutHttpConnection connection = Connection;
            if (exception == null || connection == null)
                return false;

            Int32 clusterConnectionsCount = connection.ClusterConnectionsCount;
            // With three cluster connections, attempts 1 and 2 may switch, but attempt 3 cannot,
            // because 3 >= 3. This bounds the retry loop in SendData.
            if (!connection.IsClusterConnection || requestState.TriesCount >= clusterConnectionsCount)
                return false;

            if (!(exception is WebException))
                return false;

            Boolean switchResult = connection.TrySwitchConnection(requestState.BaseUri);

            if (switchResult)
            {
                var webException = exception as WebException;
                string status = (exception as WebException)?.Status.ToString() ?? "-";
                string innerExceptionType = webException?.InnerException?.GetType().ToString() ?? "null";
                string socketErrorCode = (webException?.InnerException as SocketException)?.SocketErrorCode.ToString() ?? "-";
                long elapsed = requestState.RequestStopwatch.ElapsedMilliseconds;
                // For example, 2500 ms is shown in seconds with one decimal as 2.5, while 800 ms
                // stays in milliseconds.
                string elapsedString = elapsed > 1000 ? $"{elapsed / 1000.0:N1} сек" : $"{elapsed} мс";
                string newLine = Environment.NewLine;

                LogManager.DebugLog?.Info(
                    $"Из-за ошибки произошло переключение подключения при попытке выполнения запроса {requestState.FullRequestUri}. " +
                    $"Запрос будет отправлен повторно на новый адрес: {Connection?.Uri}{newLine}" +
                    $"Exception: {exception.GetType()}{newLine}" +
                    $"Exception.Status: {status}{newLine}" +
                    $"InnerException: {innerExceptionType}{newLine}" +
                    $"InnerException.SocketErrorCode: {socketErrorCode}{newLine}" +
                    $"Время с начала запроса до исключения: {elapsedString}");
            }

            return switchResult;
        }
        #endregion
    }
}
