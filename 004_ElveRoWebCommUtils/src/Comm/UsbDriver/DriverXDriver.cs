namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;

    /// <summary>
    /// Generic USB driver implemention using the DriverX library.
    /// </summary>
    public class DriverXDriver : AbstractDriver
    {
        // These keys must be contained in your project somewhere, they are used for DriverX initialization.
        // Only a programm having both these initialization key numbers can load the driver.
        private const uint LANVEREX_KEY0 = 0x00000000; // placeholder: DriverX initialization key 0
        /// <summary>
        /// Both keys are passed to InitializeLibrary; the library is only usable when they are
        /// accepted.
        /// </summary>
        private const uint LANVEREX_KEY1 = 0x00000000; // placeholder: DriverX initialization key 1

        private static readonly object staticLock = new object();
        /// <summary>
        /// Shared by all instances; initialised at most once per process under staticLock.
        /// </summary>
        static private DriverXWrapper wrapper; // static driver object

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
                        // wrapper is only set after InitializeLibrary succeeds, so a failed init
                        // is retried on the next call.
                        DriverXWrapper newWrapper = new DriverXWrapper();
                        if (!newWrapper.InitializeLibrary(LANVEREX_KEY0, LANVEREX_KEY1, IntPtr.Zero))
                        {
                            throw new Exception("Error initializing DriverX USB library.");
                        }
                        wrapper = newWrapper;
                    }
                    catch (Exception ex)
                    {
                        throw new UsbDriverException("Error loading DriverX USB library.", ex);
                    }

                }
                return wrapper;
            }
        }
    }
}
