/*
 * Sends one HTTP/1.0 or 1.1 request over a caller-supplied stream and collects the reply into an
 * IHttpResponse, using only asynchronous Begin/End stream calls. BeginGetResponse checks the
 * headers and then writes the request line. When that write completes, it starts both the header
 * write and a read loop that passes received bytes to the response. After the header comes the
 * body, in chunks of at most 2048 bytes, and the response's state changes decide when the request
 * is completed or failed. Shared state is guarded by syncRoot, and up to three one-shot timers
 * carry rolling keys so that stale firings are ignored.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using ElveRo.WebCommUtils.Logging;

namespace ElveRo.WebCommUtils.Comm.HttpClient
{
    /// <summary>
    /// Each instance carries exactly one request: once it has started, every setter throws and a
    /// second BeginGetResponse fails.
    /// </summary>
    public class HttpRequest : ALoggable, IHttpRequest
    {
        /// <summary>
        /// Method names accepted by the Method setter after upper-casing; any other name is
        /// rejected.
        /// </summary>
        private static readonly String[] VALID_METHODS = new String[] { "GET", "POST", "HEAD", "DELETE", "PUT", "OPTIONS" };

        private String method = "GET";
        private readonly object syncRoot = new object();
        private String uri = "/";
        private Version version = HttpVersion.Version11;
        /// <summary>
        /// Optional request body; the request closes it after its last chunk is written or when an
        /// error occurs.
        /// </summary>
        private Stream body = null;
        /// <summary>
        /// Stream the request is written to and the reply read from; it must be set before
        /// BeginGetResponse and is closed here on errors.
        /// </summary>
        private Stream serverStream = null;
        private readonly WebHeaderCollection headers = new WebHeaderCollection();
        /// <summary>
        /// The one response object filled by the read loop and returned by EndGetResponse, so every
        /// call sees the same instance.
        /// </summary>
        private readonly IHttpResponse response = new HttpResponse();
        /// <summary>
        /// Created in BeginGetResponse; HandleError and CallAsyncHandler report the outcome through
        /// it.
        /// </summary>
        private HttpRequestAsyncResult asyncRes = null;
        /// <summary>
        /// Number of body bytes to send, fixed by SanitizeHeaders from the Content-Length header or
        /// from a seekable body's length; 0 means no body is written.
        /// </summary>
        private long contentLength = 0;
        /// <summary>
        /// Set once completion has been signalled, so the callback runs at most once and later
        /// errors no longer replace the stored result.
        /// </summary>
        private bool asyncHandlerCalled = false;

        private bool returnResultAfterHeaderRecived = false;
        private bool allowStatusLineOnlyResponse = false;

        /// <summary>
        /// Running total of body bytes handed to BeginWrite; sending stops when it equals
        /// contentLength.
        /// </summary>
        private long bodyBytesSent = 0;
        /// <summary>
        /// Reused for every read; the next read starts only after ProcessData has consumed the
        /// previous contents.
        /// </summary>
        private readonly byte[] recvBuffer = new byte[2048];

        private RequestState reqState = RequestState.NotInitiated;

        /// <summary>
        /// All three limits are milliseconds as passed to System.Threading.Timer, and 0 disables
        /// the matching timer.
        /// </summary>
        private int sendTimeout = 0;
        private int receiveTimeout = 0;
        private int timeout = 0;

        /// <summary>
        /// Advanced on each start and stop of a timer; a firing whose key no longer matches is
        /// discarded.
        /// </summary>
        private int timeoutKey = 0;
        private int sendTimeoutKey = 0;
        private int receiveTimeoutKey = 0;

        private Timer timeoutTimer = null;
        private Timer sendTimeoutTimer = null;
        private Timer receiveTimeoutTimer = null;

        /// <summary>
        /// Set when writing the header or the body fails; the request may still wait for a reply,
        /// but it then ends in the Error state.
        /// </summary>
        private bool errorSendingRequest = false;
        public event RequestStateChangedHandler StateChanged;
        public event UploadProgressHandler UploadProgress;

        #region IHttpRequest Members

        public RequestState State
        {
            get { return reqState; }
        }


        /// <summary>
        /// Overall limit from BeginGetResponse until the response completes; negative values throw,
        /// and it can only be set before the request starts.
        /// </summary>
        public int Timeout
        {
            get { return timeout; }
            set
            {
                CheckChangesAllowed();

                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                timeout = value;
            }
        }

        /// <summary>
        /// Limit for each single write of the request line, the header or one body chunk; it
        /// restarts with every write.
        /// </summary>
        public int SendTimeout
        {
            get { return sendTimeout; }
            set
            {
                CheckChangesAllowed();

                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                sendTimeout = value;
            }
        }

        /// <summary>
        /// Limit while waiting for reply data; it restarts before each read, so it bounds the gap
        /// between chunks rather than the total receive time.
        /// </summary>
        public int ReceiveTimeout
        {
            get { return receiveTimeout; }
            set
            {
                CheckChangesAllowed();

                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                receiveTimeout = value;
            }
        }


        public string Method
        {
            get { return method; }
            set
            {
                CheckChangesAllowed();

                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Upper-casing makes the check case-insensitive, so "post" is stored as "POST".
                value = value.ToUpper();
                Boolean ok = false;
                for (int i = 0; i < VALID_METHODS.Length; i++)
                {
                    if (value.Equals(VALID_METHODS[i]))
                    {
                        ok = true;
                        break;
                    }
                }
                if (!ok)
                {
                    throw new ArgumentException("Method '" + value + "' is not supported.");
                }

                method = value;
            }
        }

        public string Uri
        {
            get { return uri; }
            set
            {
                CheckChangesAllowed();

                if (value == null)
                {
                    throw new ArgumentNullException();
                }


                if (value.Equals("*") || value.StartsWith("/"))
                {
                    uri = value;
                }
                else
                {
                    throw new ArgumentException("URI '" + value + "' not supported.");
                }
            }
        }


        public Version Version
        {
            get { return version; }
            set
            {
                CheckChangesAllowed();

                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                // Version compares by value, so any Version instance equal to 1.0 or 1.1 passes.
                if (!value.Equals(HttpVersion.Version10)
                    && !value.Equals(HttpVersion.Version11)
                    )
                {
                    throw new ArgumentException("Version not supported.");
                }

                version = value;
            }
        }


        /// <summary>
        /// Returned for direct editing; unlike the other properties it is not locked once the
        /// request starts.
        /// </summary>
        public WebHeaderCollection Headers
        {
            get { return headers; }
        }


        public Stream Body
        {
            get
            {
                return body;
            }
            set
            {
                CheckChangesAllowed();
                body = value;
            }
        }

        public Stream ServerStream
        {
            get { return serverStream; }
            set
            {
                CheckChangesAllowed();

                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                serverStream = value;
            }
        }

        /// <summary>
        /// When true, the caller is signalled as soon as the response enters its body phase, so
        /// EndGetResponse may return a response that is still receiving data.
        /// </summary>
        public bool ReturnResultAfterHeaderReceived
        {
            get { return returnResultAfterHeaderRecived; }
            set
            {
                CheckChangesAllowed();

                returnResultAfterHeaderRecived = value;
            }
        }

        /// <summary>
        /// Handed to the response in BeginGetResponse; how it is applied depends on the response's
        /// parsing.
        /// </summary>
        public bool AllowStatusLineOnlyResponse
        {
            get { return allowStatusLineOnlyResponse; }
            set
            {
                CheckChangesAllowed();

                allowStatusLineOnlyResponse = value;
            }
        }

        /// <summary>
        /// Called by BeginGetResponse before any I/O; it fixes contentLength, which drives the send
        /// path, and throws if the headers and the body disagree.
        /// </summary>
        public void SanitizeHeaders()
        {
            #region Set Host

            // If the HTTP version is 1.1, set the Host header if needed
            if (version == HttpVersion.Version11)
            {
                // The Host header that HTTP/1.1 requires is filled in only when missing, so an
                // explicit value is kept.
                if (String.IsNullOrEmpty(headers["Host"]))
                {
                    // If no default host set, set to localhost
                    headers["Host"] = "localhost";
                }
            }

            #endregion

            #region Check Content-Length Header

            String contentLengthStr = headers["Content-Length"];
            // Reset so that a missing header means no body is sent.
            contentLength = 0;
            try
            {
                if (contentLengthStr != null)
                {
                    // Parsed as Int32, so values above 2147483647 fail here even though
                    // contentLength is a long.
                    contentLength = Int32.Parse(contentLengthStr);
                }
            }
            catch
            {
                throw new ProtocolViolationException("Content-Length is not a number.");
            }

            // A request without a body may carry Content-Length: 0 or no header at all; any other
            // value throws.
            if (body == null && contentLength != 0)
            {
                throw new ProtocolViolationException("Content-Length can only be 0 if no body present.");
            }


            // Non-seekable bodies are not measured here; if one runs out before contentLength
            // bytes, StartSendBody reports it as a send error.
            if (body != null && body.CanSeek)
            {
                #region Check Body

                // Without the header, the whole stream length becomes Content-Length; for example,
                // a 5000-byte MemoryStream yields "Content-Length: 5000".
                if ((String.IsNullOrEmpty(contentLengthStr)))
                {
                    try
                    {
                        contentLength = body.Length;
                    }
                    catch
                    {
                        throw new IOException("Unable to read size from.");
                    }
                    headers["Content-Length"] = contentLength.ToString();
                }
                else
                {
                    // A header smaller than the body is allowed, and then only the first
                    // contentLength bytes are sent.
                    if (contentLength > body.Length)
                    {
                        throw new ProtocolViolationException("Content-Length header bigger than available body data.");
                    }
                }

                #endregion
            }

            #endregion
        }


        public byte[] GetRequestLineBytes()
        {
            // Builds, for example, "GET /index.html HTTP/1.1\r\n"; any version other than 1.0 is
            // written as 1.1.
            String str = String.Format("{0} {1} HTTP/{2}\r\n", method, uri,
                                       version == HttpVersion.Version10
                                           ? "1.0"
                                           : "1.1");

            return Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// Order matters: CheckCanSendRequest blocks reuse, the headers are checked before any I/O,
        /// and the response handler is attached before reading starts so that no response state
        /// change is missed.
        /// </summary>
        public IAsyncResult BeginGetResponse(AsyncCallback callback, Object state)
        {
            CheckCanSendRequest();
            try
            {
                SanitizeHeaders();
            }
            catch
            {
                reqState = RequestState.Error;
                throw;
            }

            // Announces SendingRequestHeader, which CheckCanSendRequest has just set.
            FireStateChanged();

            if (method == "HEAD")
            {
                // Tells the response that no body follows, since a reply to HEAD carries headers
                // only.
                response.IsResponseToHeadRequest = true;
            }

            response.StateChanged += OnResponseStateChanged;
            response.AllowStatusLineOnlyResponse = allowStatusLineOnlyResponse;

            asyncRes = new HttpRequestAsyncResult(this, callback, state);

            Log(LogMessageType.Timing, "New Request started.");

            try
            {
                // A synchronous write failure surfaces here as an IOException and marks the
                // request as failed.
                StartSendRequestLine();
            }
            catch
            {
                reqState = RequestState.Error;
                throw;
            }

            lock (syncRoot)
            {
                // The request may already have failed or finished on another thread; in that case
                // no overall timer is started.
                if (reqState != RequestState.Done && reqState != RequestState.Error)
                {
                    StartTimeoutTimer();
                }
            }

            return asyncRes;
        }

        /// <summary>
        /// Blocks until completion and rethrows any stored error; otherwise it returns the shared
        /// response object.
        /// </summary>
        public IHttpResponse EndGetResponse(IAsyncResult ar)
        {
            HttpRequestAsyncResult httpAsyncRes = ar as HttpRequestAsyncResult;

            if (httpAsyncRes == null)
            {
                throw new ArgumentException(
                    "Parameter ar cannot be null and must be of type HttpRequestAsyncResult");
            }

            // Rejects results from another request, because this request's own response would be
            // returned.
            if (httpAsyncRes.Creator != this)
            {
                throw new ArgumentException("Argument ar not originating from this object.");
            }

            httpAsyncRes.AsyncWaitHandle.WaitOne();

            if (httpAsyncRes.Error != null)
            {
                throw httpAsyncRes.Error;
            }

            return response;
        }

        /// <summary>
        /// Blocking form; when no timeout is set, it waits until the response completes or fails.
        /// </summary>
        public IHttpResponse GetResponse()
        {
            IAsyncResult ar = BeginGetResponse(null, null);
            return EndGetResponse(ar);
        }

        /// <summary>
        /// Does nothing before the request starts or after completion has been signalled; otherwise
        /// the caller gets a RequestCanceledException and both streams are closed.
        /// </summary>
        public void Cancel()
        {
            lock (syncRoot)
            {
                if (reqState == RequestState.NotInitiated || asyncHandlerCalled)
                {
                    return;
                }

                HandleError(new RequestCanceledException());
            }
        }


        #endregion

        /// <summary>
        /// The state test and the state change happen under one lock, so of two concurrent calls
        /// only one proceeds.
        /// </summary>
        private void CheckCanSendRequest()
        {
            lock (syncRoot)
            {
                if (reqState != RequestState.NotInitiated)
                {
                    throw new InvalidOperationException("Request cannot be reused.");
                }

                reqState = RequestState.SendingRequestHeader;
            }
            // Checked after the state change, so a missing stream also leaves the request
            // unusable.
            if (serverStream == null)
            {
                reqState = RequestState.Error;
                throw new InvalidOperationException("No ServerStream set.");
            }
        }

        /// <summary>
        /// Only the request line is written here; EndSendRequestLine continues with the header.
        /// </summary>
        private void StartSendRequestLine()
        {
            lock (syncRoot)
            {
                byte[] buffer = GetRequestLineBytes();
                StartSendTimeoutTimer();

                try
                {
                    serverStream.BeginWrite(buffer, 0, buffer.Length, EndSendRequestLine, null);
                }
                catch (IOException e)
                {
                    HandleErrorSendingRequestLine(e);
                }
                catch (NotSupportedException e)
                {
                    HandleErrorSendingRequestLine(e);
                }
                catch (ObjectDisposedException e)
                {
                    HandleErrorSendingRequestLine(e);
                }
            }
            Log(LogMessageType.Trace, "End StartSendRequestLine");
        }

        /// <summary>
        /// Closes both streams and throws, so the failure reaches the caller of BeginGetResponse
        /// directly rather than through the async result.
        /// </summary>
        private void HandleErrorSendingRequestLine(Exception exception)
        {
            StopReceiveTimeoutTimer();
            CloseStreams();
            throw new IOException("Error sending request line (" + exception.Message + ").");
        }

        /// <summary>
        /// Runs when the request-line write completes; the follow-up steps start outside the lock.
        /// </summary>
        private void EndSendRequestLine(IAsyncResult ar)
        {
            bool ok = false;
            lock (syncRoot)
            {
                StopSendTimeoutTimer();

                try
                {
                    serverStream.EndWrite(ar);
                    ok = true;
                }
                catch (Exception e)
                {
                    HandleAsIOError("Error while sending request line (" + e.Message + ").", e);
                }
            }

            if (ok)
            {
                // Reading starts while the header is still being written, so a reply arriving
                // before sending ends is still read.
                StartSendRequestHeader();
                StartReceivingData();
            }
            Log(LogMessageType.Trace, "End EndSendRequestLine");
        }

        private void StartSendRequestHeader()
        {
            // The header bytes are the header collection's own byte form, written directly after
            // the request line.
            byte[] buffer = GetRequestHeaderBytes();

            lock (syncRoot)
            {
                // The state is normally already SendingRequestHeader, so usually no event fires
                // here.
                SetAndFireState(RequestState.SendingRequestHeader);
                StartSendTimeoutTimer();

                try
                {
                    serverStream.BeginWrite(buffer, 0, buffer.Length, EndSendRequestHeader, null);
                }
                catch (Exception e)
                {
                    HandleSendRequestError("Error sending request header.", e);
                }
            }
            Log(LogMessageType.Trace, "End StartSendRequestHeader");
        }

        /// <summary>
        /// The write result is collected first and handled under the lock.
        /// </summary>
        private void EndSendRequestHeader(IAsyncResult ar)
        {
            Exception err = null;

            try
            {
                serverStream.EndWrite(ar);
            }
            catch (Exception e)
            {
                err = e;
            }

            lock (syncRoot)
            {
                StopSendTimeoutTimer();
                if (err != null)
                {
                    HandleSendRequestError("Error sending request header.", err);
                }
                else
                {
                    // With no body, sending ends here and the receive timer starts;
                    // SetAndFireState returns false if the request has already ended, and then no
                    // timer is started.
                    if (contentLength <= 0)
                    {
                        if (SetAndFireState(RequestState.ReceivingResponse))
                        {
                            StartReceiveTimeoutTimer();
                        }
                    }
                }
            }

            // Body sending starts outside the lock, and only after the header write succeeded.
            if (!errorSendingRequest && contentLength > 0)
            {
                StartSendBody();
            }
            Log(LogMessageType.Trace, "End EndSendRequestHeader");
        }

        /// <summary>
        /// Sends one chunk; OnEndSendBody calls back here until contentLength bytes have gone out.
        /// </summary>
        private void StartSendBody()
        {
            lock (syncRoot)
            {
                int bytesInBuf;
                byte[] buffer = GetBodyBytesToSend(out bytesInBuf);

                // A read failure has already been reported by GetBodyBytesToSend.
                if (bytesInBuf < 0)
                {
                    return;
                }

                // Stops if the request ended in the meantime, for example through Cancel or a
                // timeout.
                if (!SetAndFireState(RequestState.SendingBody))
                {
                    return;
                }

                // The body ended before contentLength bytes could be read.
                if (bytesInBuf == 0)
                {
                    HandleSendRequestError("Sending empty file", null);
                    return;
                }

                // Counts the bytes actually read, which can be fewer than requested.
                bodyBytesSent += bytesInBuf;

                StartSendTimeoutTimer();

                try
                {
                    serverStream.BeginWrite(buffer, 0, bytesInBuf, OnEndSendBody, null);
                }
                catch (Exception e)
                {
                    HandleSendRequestError("Error sending request body.", e);
                }
            }
        }

        private void OnEndSendBody(IAsyncResult ar)
        {
            Exception err = null;
            bool done;

            try
            {
                serverStream.EndWrite(ar);
            }
            catch (Exception e)
            {
                err = e;
            }

            // Fraction of the body sent; for example, 4096 of 10000 bytes gives 0.4096.
            // contentLength is positive on this path, and progress is reported even after a failed
            // write.
            InvokeUploadProgress((double)bodyBytesSent / contentLength);

            lock (syncRoot)
            {
                if (err != null)
                {
                    HandleSendRequestError("Error sending request body.", err);
                }

                // The send is complete when every declared byte has been counted; after a failed
                // write, errorSendingRequest stops any further chunks.
                done = contentLength == bodyBytesSent;

                if (done && !errorSendingRequest)
                {
                    // The body is closed as soon as its last chunk has been written.
                    body.Close();

                    if (SetAndFireState(RequestState.ReceivingResponse))
                    {
                        StartReceiveTimeoutTimer();
                    }    
                }
            }

            if (!done && !errorSendingRequest)
            {
                StartSendBody();
            }
        }


        /// <summary>
        /// A send failure ends the request only when no timeout is set; otherwise reading continues
        /// so a reply the server sends can still arrive, bounded by the receive or overall timer.
        /// The request then ends in the Error state, but the response is still returned.
        /// </summary>
        private void HandleSendRequestError(String msg, Exception e)
        {
            Log(LogMessageType.Debug, msg);
            StopSendTimeoutTimer();

            if (body != null)
            {
                body.Close();
            }

            errorSendingRequest = true;

            // With neither timer set, waiting could never end, so the failure is reported at once.
            if (timeout == 0 && receiveTimeout == 0)
            {
                HandleAsIOError(msg, e);
                return;
            }
            
            StartReceiveTimeoutTimer();
        }

        private byte[] GetBodyBytesToSend(out int bytesInBuf)
        {
            // The chunk size is the smallest of 2048, contentLength and the bytes left; for
            // example, contentLength 5000 with 4096 already sent gives 904.
            var size = Math.Min(Math.Min(2048L, contentLength), contentLength - bodyBytesSent);
            var buffer = new byte[size];

            try
            {
                // Read may return fewer bytes than requested, or 0 at the end of the stream.
                bytesInBuf = body.Read(buffer, 0, buffer.Length);
            }
            catch (Exception e)
            {
                Log(LogMessageType.Error, "Error reading body data " + e);
                HandleAsIOError("Error while reading body data.", e);
                errorSendingRequest = true;
                // -1 tells StartSendBody that the error has already been handled.
                bytesInBuf = -1;
                return null;
            }

            return buffer;
        }

        /// <summary>
        /// Starts one read; OnEndReceiveData calls back here after each chunk, so reads continue
        /// until the end of the stream or a terminal state.
        /// </summary>
        private void StartReceivingData()
        {
            Log(LogMessageType.Trace, "StartReceivingData");

            lock (syncRoot)
            {
                if (State == RequestState.Done || State == RequestState.Error)
                {
                    return;
                }

                // While waiting for the reply, the receive timer restarts before every read, so
                // ReceiveTimeout applies to each gap between chunks.
                if (State == RequestState.ReceivingResponse)
                {
                    StopReceiveTimeoutTimer();
                    StartReceiveTimeoutTimer();                    
                }

                try
                {
                    serverStream.BeginRead(recvBuffer, 0, recvBuffer.Length, OnEndReceiveData, null);
                }
                catch (Exception e)
                {
                    Log(LogMessageType.Error, "Error in startRecv data " + e);
                    // The response is told that the data ended; its resulting state change
                    // completes or fails the request.
                    response.HandleEndOfData("Read error", null);
                }
            }
        }

        private void OnEndReceiveData(IAsyncResult ar)
        {
            Exception err = null;
            int cnt = 0;
            Log(LogMessageType.Trace, "OnEndReceiveData");

            try
            {
                cnt = serverStream.EndRead(ar);
            }
            catch (Exception e)
            {
                err = e;
                Log(LogMessageType.Error, "Error in OnEndReceiveData data " + err);
                // The response, not this method, turns a read failure into the request's result.
                response.HandleEndOfData("Read error", e.InnerException);
            }

            StopReceiveTimeoutTimer();

            if (err == null)
            {
                // A zero-byte read means the server closed the stream, which ends the response.
                if (cnt == 0)
                {
                    response.HandleEndOfData("Closed", null);
                }
                else
                {
                    response.ProcessData(recvBuffer, cnt);
                    // The next read starts only after the buffer has been processed.
                    StartReceivingData();
                }
            }
        }


        /// <summary>
        /// Called by the response on every state change; this is where the request is completed or
        /// failed.
        /// </summary>
        private void OnResponseStateChanged(IHttpResponse sender, ResponseState respState)
        {
            lock (syncRoot)
            {
                if (respState == ResponseState.Error)
                {
                    Log(LogMessageType.Error, "ResponseStateChange to: {0}, Error: {1}", new object[] { respState, sender.Error });
                }
                else
                {
                    Log(LogMessageType.Debug, "ResponseStateChange to: {0}", new object[] { respState });
                }
               

                if (respState == ResponseState.Error)
                {
                    // The response's own error becomes the request's error.
                    HandleError(response.Error);
                    return;
                }


                if (respState == ResponseState.Done)
                {
                    DisableTimers();
                 
                    // A reply after a failed send still completes the call without an error, so
                    // EndGetResponse returns the response while State reads Error.
                    if (errorSendingRequest)
                    {
                        CloseStreams();
                        SetAndFireState(RequestState.Error);
                    }
                    else
                    {
                        SetAndFireState(RequestState.Done);
                    }

                    CallAsyncHandler();
                    return;
                }

                // Early completion: the caller is signalled once the response moves on to its
                // body, and the later Done does not signal again.
                if (returnResultAfterHeaderRecived && respState == ResponseState.ReceivingBody)
                {
                    CallAsyncHandler();
                }
            }
        }


        private static int GetNewTimeoutKey(int currentVal)
        {
            // Keys wrap within 0 to 9999; for example, 9999 becomes 0.
            return (currentVal + 1)%10000;
        }


        /// <summary>
        /// The overall timer starts once per request and is stopped only by DisableTimers; a period
        /// of 0 makes each timer fire just once.
        /// </summary>
        private void StartTimeoutTimer()
        {
            if (timeout == 0)
            {
                return;
            }

            timeoutKey = GetNewTimeoutKey(timeoutKey);
            Log(LogMessageType.Timing, "Starting Timeout. New key: {0}", timeoutKey);
            timeoutTimer = new Timer(OnTimeout, timeoutKey, timeout, 0);
        }

        /// <summary>
        /// Like the other two timeout handlers, this ignores a firing from a timer that was stopped
        /// or replaced, recognised by a key that no longer matches.
        /// </summary>
        private void OnTimeout(object stateKey)
        {
            lock (syncRoot)
            {

                Log(LogMessageType.Timing, "OnTimeout. Object's key: {0}, our key: {1}", timeoutKey, stateKey);
                if (timeoutTimer == null
                    || timeoutKey != (int)stateKey)
                {
                    return;
                }
                HandleError(new TimeoutException("Timeout expired."));
            }
        }


        private void StartSendTimeoutTimer()
        {
            if (sendTimeout == 0)
            {
                return;
            }

            sendTimeoutKey = GetNewTimeoutKey(sendTimeoutKey);
            Log(LogMessageType.Timing, "Starting SendTimeout. New key: {0}", sendTimeoutKey);
            sendTimeoutTimer = new Timer(OnSendTimeout, sendTimeoutKey, sendTimeout, 0);
        }

        private void OnSendTimeout(object stateKey)
        {
            lock (syncRoot)
            {
                Log(LogMessageType.Timing, "OnSendTimeout. Object's key: {0}, our key: {1}", sendTimeoutKey, stateKey);
                if (sendTimeoutTimer == null
                    || sendTimeoutKey != (int)stateKey)
                {
                    return;
                }
                // Fails the whole request, and the message includes the state at that moment.
                HandleError(new TimeoutException("Send operation timed out. State: " + reqState));
            }
        }

        private void StartReceiveTimeoutTimer()
        {
            if (receiveTimeout == 0)
            {
                return;
            }

            // Replacing a running timer advances the key, so the old timer's firing is ignored.
            if (receiveTimeoutTimer != null)
            {
                Log(LogMessageType.Error, "Restarting timeout timer !!!!!");
            }

            receiveTimeoutKey = GetNewTimeoutKey(receiveTimeoutKey);
            Log(LogMessageType.Timing, "Starting Recv.Timeout. New key: {0}", receiveTimeoutKey);
            receiveTimeoutTimer = new Timer(OnReceiveTimeout, receiveTimeoutKey, receiveTimeout, 0);
        }

        private void OnReceiveTimeout(object stateKey)
        {
            lock (syncRoot)
            {
                Log(LogMessageType.Timing, "OnReceiveTimeout. Object's key: {0}, our key: {1}", receiveTimeoutKey, stateKey);
                if (receiveTimeoutTimer == null
                    || receiveTimeoutKey != (int)stateKey)
                {
                    return;
                }
                var msg = "Receive operation timed out.";
                HandleError(new TimeoutException(msg));
                // Besides failing the request, the handler tells the response that its data ended,
                // using the same message.
                response.HandleEndOfData(msg, null);
            }
        }

        /// <summary>
        /// Called when the response is done, so no timer can fail a finished request.
        /// </summary>
        private void DisableTimers()
        {
            lock (syncRoot)
            {
                Log(LogMessageType.Timing, "Stop TimeoutTimer. Key: {0}", timeoutKey);

                if (timeoutTimer != null)
                {
                    timeoutTimer.Dispose();
                    timeoutTimer = null;
                    timeoutKey = GetNewTimeoutKey(timeoutKey);
                }

                StopSendTimeoutTimer();
                StopReceiveTimeoutTimer();
            }

        }

        private void StopSendTimeoutTimer()
        {
            lock (syncRoot)
            {
                Log(LogMessageType.Timing, "Stop SendTimeoutTimer. Key: {0}", sendTimeoutKey);

                if (sendTimeoutTimer != null)
                {
                    sendTimeoutTimer.Dispose();
                    sendTimeoutTimer = null;
                    // Advancing the key also invalidates a callback that was already queued before
                    // Dispose took effect.
                    sendTimeoutKey = GetNewTimeoutKey(sendTimeoutKey);
                }
            }
        }

        private void StopReceiveTimeoutTimer()
        {
            lock (syncRoot)
            {
                Log(LogMessageType.Timing, "Stop ReceiveTimeoutTimer. Key: {0}", receiveTimeoutKey);

                if (receiveTimeoutTimer != null)
                {
                    receiveTimeoutTimer.Dispose();
                    receiveTimeoutTimer = null;
                    receiveTimeoutKey = GetNewTimeoutKey(receiveTimeoutKey);
                }
            }
        }


        private void HandleAsIOError(String msg, Exception e)
        {
            // Wraps the cause in an IOException; the cause may be null.
            HandleError(new IOException(msg, e));
        }


        private void HandleError(Exception exception)
        {
            Log(LogMessageType.Error, "HandleError:" + exception.Message + " " +
                exception.GetType() + "\n " + exception.StackTrace);
            // Only the first error counts; later calls only log.
            if (reqState == RequestState.Error)
            {
                return;
            }

            // The state is set before the callback runs, so the callback sees Error. If completion
            // was already signalled, the stored result is left alone and only the streams are
            // closed.
            reqState = RequestState.Error;

            if (!asyncHandlerCalled)
            {
                asyncRes.Error = exception;
                CallAsyncHandler();
            }

            CloseStreams();

            FireStateChanged();
        }

        /// <summary>
        /// Close failures are swallowed so that error handling can continue.
        /// </summary>
        private void CloseStreams()
        {
            if (body != null)
            {
                try
                {
                    body.Close();
                }
                catch
                {
                }
            }

            try
            {
                serverStream.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The wait handle is set before the callback runs, so calling EndGetResponse inside the
        /// callback does not block.
        /// </summary>
        private void CallAsyncHandler()
        {
            if (asyncHandlerCalled)
            {
                return;
            }

            asyncHandlerCalled = true;
            asyncRes.SetCompleted();

            AsyncCallback h = asyncRes.Callback;
            if (h != null)
            {
                h.Invoke(asyncRes);
            }
        }

        /// <summary>
        /// Guards every setter: configuration is frozen once CheckCanSendRequest leaves
        /// NotInitiated.
        /// </summary>
        private void CheckChangesAllowed()
        {
            if (reqState != RequestState.NotInitiated)
            {
                throw new InvalidOperationException("Operantion not allowed once a request is in progress.");
            }
        }


        /// <summary>
        /// Done and Error are final, and the method then returns false, which callers use to skip
        /// further sending or timers. Setting the current state again fires no event.
        /// </summary>
        private bool SetAndFireState(RequestState state)
        {
            Log(LogMessageType.Debug, "SetAndFireState old: {0}, new: {1}.", new object[] { reqState, state });
            if (reqState == RequestState.Done || reqState == RequestState.Error)
            {
                return false;
            }

            if (reqState != state)
            {
                reqState = state;
                FireStateChanged();
            }

            return true;
        }


        /// <summary>
        /// Listeners run synchronously, in most call paths while syncRoot is held.
        /// </summary>
        private void FireStateChanged()
        {
            if (StateChanged != null)
            {
                StateChanged(this, reqState);
            }            
        }


        private byte[] GetRequestHeaderBytes()
        {
            return Headers.ToByteArray();
        }

        /// <summary>
        /// Reports a fraction of the body sent; the handler is copied first so that an unsubscribe
        /// on another thread cannot null it between the check and the call.
        /// </summary>
        public void InvokeUploadProgress(double uploaded)
        {
            UploadProgressHandler handler = UploadProgress;
            if (handler != null)
            {
                handler(this, uploaded);
            }
        }
    }
}
