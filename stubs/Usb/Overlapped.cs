// Stand-in for the Windows OVERLAPPED wrapper of the USB driver library (event handle plus
// GetOverlappedResult in kernel32). Here it is a managed event and a byte count that a
// managed INativeWrapper sets when it completes an overlapped BulkRead/BulkWrite.
namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;
    using System.Threading;

    public class Overlapped : IDisposable
    {
        private ManualResetEvent completed;

        /// <summary>
        /// Bytes moved by the completed transfer; set by the wrapper.
        /// </summary>
        public uint BytesTransferred { get; set; }

        public void CreateWaitHandle()
        {
            completed = new ManualResetEvent(false);
        }

        /// <summary>
        /// Marks the transfer as completed; called by the wrapper.
        /// </summary>
        public void Complete(uint bytes)
        {
            BytesTransferred = bytes;
            completed.Set();
        }

        /// <summary>
        /// True when the transfer did not complete within ms (timed out or aborted).
        /// </summary>
        public bool WaitForEvent(uint ms)
        {
            return !completed.WaitOne((int)ms);
        }

        public uint GetBytesRead(Device device)
        {
            return BytesTransferred;
        }

        public void Dispose()
        {
            if (completed != null)
            {
                completed.Close();
                completed = null;
            }
        }
    }
}
