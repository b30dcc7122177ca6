namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;

    /// <summary>
    /// AbstractDriver is an abstract class for the different implementations that exist to talk with
    /// USB devices (LanverexDriver, DriverX).
    /// </summary>
    public abstract class AbstractDriver
    {

        private const short USB_LANGID_ENGLISH  = 0x0409;
        private const short USB_SHORT_TRANSFER_OK = 2;  // shortPacketFlag set, with number of read bytes returned
        private const short USB_MAX_DEVICE_NAME_LEN = 256; // max name length used to hold device strings

        #region --- Methods ---

        /// <summary>
        /// Returns the object used to call native methods. 
        /// </summary>
        /// <returns></returns>
        protected abstract INativeWrapper GetNativeWrapper();

        /// <summary>
        /// Returns a new iterator on the devices which match friendlyName
        /// </summary>
        /// <param name="friendlyName">Friendlyname of the device to look for</param>
        /// <returns>See above</returns>
        public DeviceIterator NewDeviceIterator(string friendlyName)
        {
            // A zero handle from the native side means the iterator could not be created.
            IntPtr handle = UsbDriver.NewDeviceIterator(friendlyName);
            if (handle == IntPtr.Zero)
            {
                throw new UsbDriverException("Unable to create device iterator.");
            }
            return new DeviceIterator(this, handle);
        }

        #endregion

        #region --- Properties ---

        /// <summary>
        /// Each access goes through GetNativeWrapper, which in the subclasses shown initialises the
        /// library the first time.
        /// </summary>
        public INativeWrapper UsbDriver
        {
            get
            {
                return GetNativeWrapper();
            }
        }

        #endregion
    }
}
