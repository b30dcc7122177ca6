/*
 * Records the completion of one HttpRequest call. It keeps the caller's callback and state, the
 * creating request and any error, and releases waiters through a manual-reset event that stays
 * signalled once set. CompletedSynchronously is always false.
 */
using System;
using System.Threading;


namespace ElveRo.WebCommUtils.Comm.HttpClient
{
    public class HttpRequestAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
        private readonly Object state;
        private bool completed = false;
        private readonly AsyncCallback callback;
        private Exception error = null;
        private readonly IHttpRequest creator;

        public HttpRequestAsyncResult(IHttpRequest creator, AsyncCallback callback, Object state)
        {
            this.callback = callback;
            this.creator = creator;
            this.state = state;
        }


        #region IAsyncResult Members

        public Object AsyncState
        {
            get { return state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return waitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return completed; }
        }

        #endregion

        /// <summary>
        /// Set by the request before completion is signalled, so EndGetResponse can rethrow it.
        /// </summary>
        public Exception Error
        {
            get { return error; }
            internal set { error = value; }
        }

        /// <summary>
        /// The flag is set before the event, so a woken waiter also sees IsCompleted as true.
        /// </summary>
        internal void SetCompleted()
        {
            completed = true;
            waitHandle.Set();
        }

        internal AsyncCallback Callback
        {
            get { return callback; }
        }

        public IHttpRequest Creator
        {
            get
            {
                return creator;
            }
        }
    }
}
