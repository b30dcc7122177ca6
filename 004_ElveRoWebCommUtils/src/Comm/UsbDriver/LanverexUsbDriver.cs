namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;


    /// <summary>
    /// USB driver implementation using the LanverexUsb driver.
    /// </summary>
    public class LanverexUsbDriver : AbstractDriver
    {
        /// <summary>
        /// Declared but not referenced in this class.
        /// </summary>
        private const int LANVEREX_TIMEOUT = 5000; // read&write timeout in ms
        private static readonly object staticLock = new object(); // static lock
        static private LanverexUsbWrapper wrapper; // static driver object

        protected override INativeWrapper GetNativeWrapper()
        {
            // We only allow one driver init at a time as there is only 
            // one library.
            lock (staticLock)
            {
                if (wrapper == null)
                {
                    try
                    {
                        // wrapper is assigned before InitializeLibrary and cleared again
                        // if initialisation fails, so later calls retry.
                        wrapper = new LanverexUsbWrapper();

                        if (!wrapper.InitializeLibrary(IntPtr.Zero, 0))
                        {
                            throw new Exception("Error initializing Lanverex USB library.");
                        }
                    }
                    catch (Exception ex)
                    {
                        wrapper = null;
                        throw new UsbDriverException("Error loading LanverexUsb DriverX USB library.", ex);
                    }

                }
                return wrapper;
            }
        }


    }
}
