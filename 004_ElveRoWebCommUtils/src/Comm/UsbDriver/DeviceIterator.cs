namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;

    /// <summary>
    /// Used to iterate a device list and find a device (also see AbstractDriver.NewDeviceIterator).
    /// </summary>
    public class DeviceIterator : IDisposable
    {

        #region --- Fields ---

        private readonly AbstractDriver drv;
        private IntPtr handle;
        /// <summary>
        /// Current position in the iteration; zero once no device remains.
        /// </summary>
        private IntPtr devHandle; // DriverX
        private enum State {Unused, Advancing, AtEnd};
        private State state = State.Unused;

        #endregion

        #region --- Constructors & Destructors ---

        internal DeviceIterator(AbstractDriver drv, IntPtr iteratorHandle)
        {
            this.drv = drv;
            handle = iteratorHandle;

            // DriverX handles get reset on each iterator advance - Standard driver returns 0 here (not now devHandle).
            
            devHandle = this.drv.UsbDriver.MoveToNextDevice(handle); // points to 1st device

            state = State.Advancing; // set iterator state
        }

        /// <summary>
        /// Runs only when Dispose was not called; the native iterator handle is then not deleted.
        /// </summary>
        ~DeviceIterator()
        {
            //We haven't disposed this IntPtr, we delegate that to the garbage collector.
            System.Diagnostics.Debug.Fail("Garbage Collector calling Destructor of DeviceIterator.");
            Dispose(false);
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        /// Move the iterator to the next device.
        /// If there is no device available, the iterator is disposed.
        /// </summary>
        /// <returns></returns>
        public bool MoveToNextDevice()
        {
            // Unused is only the field initialiser; the constructor always moves to Advancing.
            if (this.state == State.Unused)
            {
                throw new UsbDriverException("Iterator is unused.");
            }
            if (this.state == State.AtEnd)
            {
                return false;
            }
            // noch einen device im iterator?
            if (devHandle == IntPtr.Zero)
            {
                state = State.AtEnd;
                // delete device iterator to avoid waiting for gc
                Dispose();
                return false;
            }

            // noch einen device im iterator
            state = State.Advancing;
            return true;
        }

        /// <summary>
        /// Create a new device and connect it using ConnectDevice.
        /// </summary>
        /// <returns></returns>
        public Device ConnectDevice()
        {
            // check iterator state
            if (this.state != State.Advancing)
            {
                throw new UsbDriverException("Iterator is not advancing. (MoveToNextDevice())");
            }
            if (devHandle == IntPtr.Zero)
            {
                throw new UsbDriverException("Invalid device iterator handle.");
            }

            try
            {
                // get name of device to create
                string deviceName = this.drv.UsbDriver.GetDeviceName(devHandle);
                if (deviceName == null)
                {
                    throw new UsbDriverException("No device found.");
                }

                // Create Device and connect
                Device dev = new Device(this.drv, deviceName);

                return dev;
            }
            finally
            {
                // get next device for next iterate
                this.devHandle = this.drv.UsbDriver.MoveToNextDevice(this.handle);
                this.state = State.Advancing;
            }
        }

        /// <summary>
        /// Dispose method for IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// devHandle is deleted in both paths but not cleared, so a second Dispose deletes it
        /// again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(devHandle != IntPtr.Zero)
                this.drv.UsbDriver.DeleteDevice(this.devHandle);
            if (disposing)
            {
                if (handle != IntPtr.Zero)
                {
                    drv.UsbDriver.DeleteIterator(handle);
                    handle = IntPtr.Zero;
                }
            }
        }
        #endregion

    }
}
