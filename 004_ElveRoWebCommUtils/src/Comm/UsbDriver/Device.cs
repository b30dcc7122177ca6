/*
 * Wraps one native USB device object from the AbstractDriver that created it, passing each call to
 * that driver's INativeWrapper together with the native handle. The constructor creates and
 * connects the native device. Every later operation runs under devLock and first checks that the
 * handle is still set, so Delete, Dispose or the finalizer cannot release the handle in the middle
 * of a call. Native false results and native exceptions mostly surface as UsbDriverException. Bulk
 * transfers wait on an Overlapped when Timeout is above zero and make a plain blocking call
 * otherwise, copying data through unmanaged buffers that are freed in finally blocks.
 */
namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Device is a generic wrapper class for IDevice (USB Device) object.
    /// Whatever driver is used under the cover (LanverexDriver, DriverX), this class delegates calls to this driver.
    /// </summary>
    public class Device : IDevice
    {
        #region --- Fields ---
        /// <summary>
        /// The timed BulkRead path passes this as flags in place of the caller's flags; the untimed
        /// path passes the caller's flags through.
        /// </summary>
        private const uint USB_SHORT_TRANSFER_OK = 2;  // shortPacketFlag set, with number of read bytes returned

        /// <summary>
        /// Source of the native wrapper for every call; each access to drv.UsbDriver goes through
        /// the driver's GetNativeWrapper.
        /// </summary>
        private readonly AbstractDriver drv;

        private readonly string name;
        /// <summary>
        /// Native device object created in the constructor; IntPtr.Zero marks the device as
        /// deleted, which CheckDevice turns into an exception. Only Delete clears it.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Milliseconds for bulk transfers; it starts at 0, which makes BulkWrite and BulkRead use
        /// the blocking native call instead of the Overlapped wait.
        /// </summary>
        private int timeout;

        /// <summary>
        /// Serialises every native call with Delete and with the Timeout setter, so the handle
        /// cannot be cleared while an operation is using it.
        /// </summary>
        private readonly object devLock = new object();

        #endregion

        #region --- Constructors & Destructors ---

        /// <summary>
        /// Called by DeviceIterator.ConnectDevice with a name taken from the driver's device list;
        /// throws UsbDriverException if the native object cannot be created or the connect call
        /// returns false.
        /// </summary>
        internal Device(AbstractDriver drv, string devName)
        {
            this.drv = drv;
            this.name = devName;

            handle = drv.UsbDriver.NewDevice();
            if (handle == IntPtr.Zero)
            {
                throw new UsbDriverException("Calling NativeUsb::NewDevice failed.");
            }
            // If connecting fails, the exception leaves handle set, and the finalizer's Delete
            // then releases the native object.
            if (!drv.UsbDriver.ConnectDevice(handle, devName))
            {
                throw new UsbDriverException("Unable to connect to device: " + devName);
            }
        }

        /// <summary>
        /// Releases the native object if Dispose or Delete was never called; Dispose does not
        /// suppress finalization, so Delete's zero check is what makes the second call harmless.
        /// </summary>
        ~Device()
        {
            Delete();
        }

        #endregion 

        #region --- Methods ---

        /// <summary>
        /// Delete this device instance. Calls Delete.
        /// </summary>
        public void Dispose()
        {
            Delete();
        }

        /// <summary>
        /// Each caller runs this inside devLock, so the check and the native call that follows see
        /// the same handle.
        /// </summary>
        private void CheckDevice()
        {
            if (this.Handle == IntPtr.Zero)
            {
                throw new InvalidOperationException("Drive is disposed");
            }
        }

        #endregion

        #region --- Properties ---

        /// <summary>
        /// Raw native device object handed to the wrapper; IntPtr.Zero after Delete.
        /// </summary>
        internal IntPtr Handle
        {
            get
            {
                return this.handle;
            }
        }

        /// <summary>
        /// Return and set the timeout for read and write opearations.
        /// </summary>
        public int Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                lock (this.devLock)
                {
                    // An unchanged value returns before validation, so assigning the current value
                    // never throws.
                    if (value == this.timeout)
                        return;
                    // 0 is accepted and selects the blocking transfer path; only negative values
                    // are rejected.
                    if (value < 0)
                        throw new ArgumentException("Timeout cannot be smaller than 0");
                    this.timeout = value;
                }
            }
        }

        /// <summary>
        /// Name of the current device.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Returns whatever the wrapper's GetDeviceHandle reports for Handle, not Handle itself.
        /// </summary>
        internal IntPtr GetHandle()
        {
            return drv.UsbDriver.GetDeviceHandle(Handle);
        }

        /// <summary>
        /// Return the serial of the device.
        /// </summary>
        public string Serial { get; set; }

        #endregion

        #region --- IDevice Methods ---

        /// <summary>
        /// Repeated calls are harmless: a zero handle returns at once. Running under devLock makes
        /// it wait for any operation in progress.
        /// </summary>
        public void Delete()
        {
            lock (this.devLock)
            {
                if (this.handle == IntPtr.Zero)
                {
                    return;
                }
                // Exceptions from the native delete are swallowed and the handle is cleared
                // anyway, so afterwards every operation fails in CheckDevice instead of reusing
                // the handle.
                try
                {
                    this.drv.UsbDriver.DeleteDevice(this.Handle);
                }
                catch { 
                }
                this.handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Call UsbResetDevice.
        /// </summary>
        public void Reset()
        {
            bool success = false;
            // CheckDevice sits inside this try, so a deleted device surfaces as a
            // UsbDriverException wrapping the InvalidOperationException.
            try
            {
                lock (this.devLock)
                {
                    this.CheckDevice();
                    success = this.drv.UsbDriver.ResetDevice(this.Handle);
                }
            }
            catch (Exception ex)
            {
                throw new UsbDriverException("Calling DriverX::UsbResetDevice failed.", ex);
            }
            // Checked outside the try, so a false result gets its own message instead of being
            // wrapped again.
            if (!success)
            {
                throw new UsbDriverException("Reset device failed.");
            }
        }

        /// <summary>
        /// Get a description of the current device.
        /// </summary>
        /// <returns></returns>
        public UsbDeviceDescriptor GetDeviceDescriptor()
        {
            UsbDeviceDescriptor devDes = new UsbDeviceDescriptor();
            bool success = false;

            // There is no try here: InvalidOperationException from CheckDevice and any native
            // exception reach the caller unwrapped, and only a false result becomes
            // UsbDriverException.
            lock (this.devLock)
            {
                this.CheckDevice();
                // The wrapper fills devDes in place through the ref parameter.
                success = drv.UsbDriver.GetDeviceDescriptor(this.Handle, ref devDes);
            }

            if (!success)
            {
                throw new UsbDriverException("Error getting the device descriptor.");
            }
            return devDes;
        }

        /// <summary>
        /// Ask for a StringDescriptor object.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="langId"></param>
        /// <returns></returns>
        public StringDescriptor GetStringDescriptor(int index, short langId)
        {
            // Filled by the wrapper through ref; DeviceFinder calls this with the iSerialNumber
            // index and language 0 to build Serial.
            StringDescriptor desc = new StringDescriptor();
            bool success = false;

            lock (this.devLock)
            {
                this.CheckDevice();
                success = this.drv.UsbDriver.GetStringDescriptor(this.Handle, index, langId, ref desc);
            }
            if (!success)
            {
                throw new UsbDriverException("Error getting the string descriptor.");
            }
            return desc;
        }

        /// <summary>
        /// Call SelectSimpleConfiguration.
        /// </summary>
        /// <param name="configNum"></param>
        /// <param name="interfaceNum"></param>
        /// <param name="alternate"></param>
        public void SelectSimpleConfiguration(int configNum, int interfaceNum, int alternate)
        {
            bool success = false;
            // As in Reset, a deleted device or a native exception is wrapped, and a false return
            // throws separately.
            try
            {
                lock (this.devLock)
                {
                    this.CheckDevice();
                    success = this.drv.UsbDriver.SelectSimpleConfiguration(this.Handle, configNum, interfaceNum, alternate);
                }
            }
            catch (Exception ex)
            {
                throw new UsbDriverException("Calling DriverX::UsbSelectSimpleConfiguration failed.", ex);
            }
            if (!success)
            {
                throw new UsbDriverException("Selecting a device configuration failed.");
            }
        }

        /// <summary>
        /// Call VendorWrite.
        /// 
        /// See DriverX U2XXdriver.pdf for more information.
        /// </summary>
        /// <param name="requestType"></param>
        /// <param name="recipient"></param>
        /// <param name="request"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <param name="buf"></param>
        public void VendorWrite(int requestType, int recipient, int request, int value, int index, byte[] buf)
        {
            // A null buf throws NullReferenceException at buf.Length, not UsbDriverException.
            lock (this.devLock)
            {
                this.CheckDevice();

                // The driver receives an unmanaged copy of buf; the managed array is not passed to
                // it.
                IntPtr pbuf = Marshal.AllocHGlobal(buf.Length);
                Marshal.Copy(buf, 0, pbuf, buf.Length);

                bool success = false;

                try
                {
                    // IntPtr.Zero goes where BulkWrite passes its Overlapped, and Timeout is not
                    // consulted for vendor requests.
                    success = drv.UsbDriver.VendorWrite(Handle, requestType, recipient, request, value, index, pbuf, buf.Length, IntPtr.Zero);
                }
                catch (Exception ex)
                {
                    throw new UsbDriverException("Calling DriverX::UsbVenderWrite failed.", ex);
                }
                finally
                {
                    // Freed even when the native call throws; the success check runs afterwards,
                    // still inside the lock.
                    Marshal.FreeHGlobal(pbuf);
                }
                if (!success)
                {
                    throw new UsbDriverException("USB vendor write request failed.");
                }
            }
        }

        /// <summary>
        /// Call VendorRead.
        /// 
        /// See DriverX U2XXdriver.pdf for more information.
        /// </summary>
        /// <param name="requestType"></param>
        /// <param name="recipient"></param>
        /// <param name="request"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <param name="buf">This is a ref parameter, however marshalling from outside this library doesn't seem to work (probably has to do with marshalling of IntPtr by value). Marhsalling back here because we already have a new byte[] array. Size of buf is optimized automatically.</param>
        public void VendorRead(int requestType, int recipient, int request, int value, int index, ref byte[] buf)
        {
            lock (this.devLock)
            {
                this.CheckDevice();

                IntPtr pbuf = Marshal.AllocHGlobal(buf.Length);
                // The current contents of buf are copied in before the call, so the request starts
                // from the caller's bytes.
                Marshal.Copy(buf, 0, pbuf, buf.Length);

                bool success = false;

                try
                {
                    // length goes in as the capacity and comes back as the count the driver
                    // reports; for example, a 64-byte buf with 10 bytes returned leaves buf as a
                    // new 10-byte array.
                    int length = buf.Length;
                    success = drv.UsbDriver.VendorRead(Handle, requestType, recipient, request, value, index, pbuf, ref length, IntPtr.Zero);
                    // buf is reassigned before success is checked, so on a false result the
                    // caller's reference already points at the new array.
                    buf = new byte[length];
                    Marshal.Copy(pbuf, buf, 0, length);
                }
                catch (Exception ex)
                {
                    throw new UsbDriverException("Calling DriverX::UsbVenderRead failed.", ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pbuf);
                }
                if (!success)
                {
                    throw new UsbDriverException("USB vendor read request failed.");
                }
            }
        }

        /// <summary>
        /// Call BulkWrite.
        /// 
        /// See DriverX U2XXdriver.pdf for more information on parameters.
        /// </summary>
        /// <param name="iface"></param>
        /// <param name="endpoint"></param>
        /// <param name="flags"></param>
        /// <param name="data"></param>
        public void BulkWrite(uint iface, uint endpoint, uint flags, byte[] data)
        {
            lock (this.devLock)
            {
                this.CheckDevice();

                IntPtr pdata = Marshal.AllocHGlobal(data.Length);
                Marshal.Copy(data, 0, pdata, data.Length);
                // Created on both paths so the finally can always dispose it; it gets a wait
                // handle only when a timeout is set.
                Overlapped ov = new Overlapped();

                try
                {
                    // Positive timeout: start the write with the Overlapped, then wait up to
                    // timeout ms for it.
                    if (this.timeout > 0)
                    {
                        ov.CreateWaitHandle();
                        if (!this.drv.UsbDriver.BulkWrite(this.Handle, iface, endpoint, flags, pdata, (uint)data.Length, ref ov))
                        {
                            throw new UsbDriverException("USB bulk write failed.");
                        }
                        try
                        {
                            // A true result from WaitForEvent is treated as timed out or aborted.
                            if (ov.WaitForEvent((uint)this.timeout))
                            {
                                throw new UsbDriverException("USB bulk write failed, timed out or aborted.");
                            }
                            // Its return value is discarded in the write path.
                            ov.GetBytesRead(this);
                        }
                        catch (Exception ex)
                        {
                            // Any failure after the write has started cancels pending I/O on the
                            // device, ignoring errors from CancelIo, then rethrows the original
                            // exception.
                            try
                            {
                                this.drv.UsbDriver.CancelIo(this.Handle);
                            }catch{}
                            throw ex;
                        }
                    }
                    else
                    {
                        // Zero timeout: a blocking write with no Overlapped.
                        if (!this.drv.UsbDriver.BulkWrite(this.Handle, iface, endpoint, flags, pdata, (uint)data.Length, IntPtr.Zero))
                        {
                            throw new UsbDriverException("USB bulk write failed.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A UsbDriverException passes through unchanged; anything else, such as a
                    // marshalling exception, is wrapped once.
                    if (ex is UsbDriverException)
                        throw ex;
                    throw new UsbDriverException("Calling DriverX::UsbBulkWrite failed.", ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pdata);
                    ov.Dispose();
                }
            }
        }

        /// <summary>
        /// Call BulkRead.
        /// 
        /// See DriverX U2XXdriver.pdf for more information on parameters.
        /// </summary>
        /// <param name="iface"></param>
        /// <param name="endpoint"></param>
        /// <param name="flags"></param>
        /// <param name="rdBufSize"></param>
        /// <returns></returns>
        public byte[] BulkRead(uint iface, uint endpoint, uint flags, uint rdBufSize)
        {
            lock (this.devLock)
            {
                this.CheckDevice();
                
                // Sized to rdBufSize; only the bytesRead bytes that the driver reports are copied
                // out.
                IntPtr pdata = Marshal.AllocHGlobal((int)rdBufSize);
                // Zeroes at most the first 8 bytes; the rest of the buffer is left uninitialised and
                // only bytesRead bytes are read back.
                Marshal.Copy(new byte[8], 0, pdata, (int)Math.Min(8u, rdBufSize));
                Overlapped ov = new Overlapped();
                uint bytesRead = 0;
                try
                {
                    if (this.timeout > 0)
                    {
                        ov.CreateWaitHandle();

                        // The timed path sends USB_SHORT_TRANSFER_OK as flags instead of the flags
                        // argument.
                        if (!this.drv.UsbDriver.BulkRead(this.Handle, iface, endpoint, USB_SHORT_TRANSFER_OK, pdata, rdBufSize, ref bytesRead, ref ov))
                        {
                            throw new UsbDriverException("USB bulk read failed.");
                        }
                        // On timeout or abort, pending I/O is cancelled before throwing; CancelIo
                        // is not guarded here, so an exception from it replaces the timeout
                        // exception.
                        if (ov.WaitForEvent((uint)this.timeout))
                        {
                            this.drv.UsbDriver.CancelIo(this.Handle);
                            throw new UsbDriverException("USB bulk read failed, timed out or aborted.");
                        }
                        try
                        {
                            // In the timed path, bytesRead comes from the completed Overlapped
                            // rather than from the ref argument.
                            bytesRead = ov.GetBytesRead(this);
                        }

                        catch (Exception ex)
                        {
                            try
                            {
                                this.drv.UsbDriver.CancelIo(this.Handle);
                            }
                            catch { }
                            throw ex;
                        }
                    }
                    else
                    {
                        // Blocking read; the driver sets bytesRead through ref.
                        if (!this.drv.UsbDriver.BulkRead(this.Handle, iface, endpoint, flags, pdata, rdBufSize, ref bytesRead, IntPtr.Zero))
                        {
                            throw new UsbDriverException("USB bulk read failed.");
                        }
                    }
                    // bytesRead is the byte count from the driver, e.g. 5 bytes read into a 64-byte
                    // buffer gives a 5-byte result.
                    byte[] data = new byte[bytesRead];
                    Marshal.Copy(pdata, data, 0, data.Length);
                    return data;
                }
                catch (Exception ex)
                {
                    if (ex is UsbDriverException)
                        throw ex;
                    throw new UsbDriverException("Calling DriverX::UsbBulkWrite failed.", ex);
                }
                finally
                {
                    // Both are released on every path, including the successful return above.
                    ov.Dispose();
                    Marshal.FreeHGlobal(pdata);
                }
            }
        }

        #endregion
    }
}
