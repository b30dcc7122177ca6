namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;

    /// <summary>
    /// A failed call into the USB driver library.
    /// </summary>
    public class UsbDriverException : Exception
    {
        public UsbDriverException(string msg)
            : base(msg)
        {
        }

        public UsbDriverException(string msg, Exception inner)
            : base(msg, inner)
        {
        }
    }
}
