namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;
    using System.Collections.Generic;
    using ElveRo.WebCommUtils.Logging;

    /// <summary>
    /// Class used to find an USB device.
    /// </summary>
    public class DeviceFinder : ALoggable
    {

        #region Device Types

        /// <summary>
        /// Friendly names passed to the native iterator to select device families.
        /// </summary>
        private const string CLASSIC_FIRENDLY_NAME = "Lanverex_SBus";
        private const string XX7_FIRENDLY_NAME = "Lanverex_xx7_PCD";

        #endregion

        #region --- Methods ---

        /// <summary>
        /// Use this method to find USB devices matching the expected constraints.
        /// 
        /// Depnding on the QueryOptions parameter the search is initiated with:
        /// - Driver: LanverexUsbDriver (QueryOptions.LanverexDriver) and/or DriverX (QueryOptions.DriverX)
        /// and/or
        /// - Device: Classic (QueryOptions.Classic) and/or xx7 (QueryOptions.xx7)
        /// 
        /// NOTE: If a device cannot be found, the first driver being asked raises the
        /// exception "0x000005e4 Unexpected DLL error occurred!". The second
        /// time it can be asked, the first one will fail.
        /// So, for example, a search for a LanverexUsbDriver and a DriverX driver
        /// and which is a xx7, if there is no xx7, the first test aboves results
        /// in an exception.
        /// Therefore, all driver interaction is done within a try/catch block.
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public IList<Device> FindDevices(QueryOptions options)
        {
            // Results from both drivers are collected into one list; a device seen by both may
            // appear twice.
            List<Device> devices = new List<Device>();
            if ((options & QueryOptions.LanverexDriver) == QueryOptions.LanverexDriver)
            {
                // Exceptions are swallowed so a failure in one driver does not stop the search
                // with the other.
                try
                {
                    SearchDriverForDevices(options, devices, new LanverexUsbDriver());
                }
                catch { 
                }
            }

            if ((options & QueryOptions.DriverX) == QueryOptions.DriverX)
            {
                try
                {
                    SearchDriverForDevices(options, devices, new DriverXDriver());
                }
                catch { 
                }
            }

            return devices;
        }

        private void SearchDriverForDevices(QueryOptions options, List<Device> devices, AbstractDriver drv)
        {
            try
            {
                // If the Classic search throws, the xx7 search for the same driver is skipped.
                if ((options & QueryOptions.Classic) == QueryOptions.Classic)
                    SearchAndAddDevices(drv, CLASSIC_FIRENDLY_NAME, devices);
                if ((options & QueryOptions.xx7) == QueryOptions.xx7)
                    SearchAndAddDevices(drv, XX7_FIRENDLY_NAME, devices);
            }
            catch { 
            }
        }

        private void SearchAndAddDevices(AbstractDriver sdrv, string friendlyName, List<Device> devices)
        {
            Log(LogMessageType.Info, "SearchAndAddDevices : {0}", friendlyName);
            DeviceIterator iter = null;
            try
            {
                iter = sdrv.NewDeviceIterator(friendlyName);
                while (iter.MoveToNextDevice())
                {
                    try
                    {
                        Device dev = iter.ConnectDevice();

                        UsbDeviceDescriptor devDes = dev.GetDeviceDescriptor();
                        // Language id 0 is passed instead of USB_LANGID_ENGLISH.
                        StringDescriptor strDes = dev.GetStringDescriptor(devDes.iSerialNumber, 0); //USB_LANGID_ENGLISH

                        // A device that fails any of these steps is logged and skipped; it is left
                        // for its finalizer to release.
                        dev.Serial = strDes.ToString();
                        Log(LogMessageType.Info, "Found USB device {0}", dev.Name);
                        devices.Add(dev);
                    }
                    catch (Exception ex)
                    {
                        Log(LogMessageType.Error, "ConnectDevice: {0}", ex.Message);
                        if (ex.InnerException != null)
                        {
                            Log(LogMessageType.Error, "ConnectDevice: {0}", ex.InnerException.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(LogMessageType.Error, "DeviceIterator: {0}", ex.Message);
                if (ex.InnerException != null)
                {
                    Log(LogMessageType.Error, "DeviceIterator: {0}", ex.InnerException.Message);
                }
            }
            finally
            {
                // Dispose is safe here even if MoveToNextDevice already disposed the iterator,
                // since handles are cleared.
                if (iter != null)
                {
                    iter.Dispose();
                }
            }
            // Counts the whole shared list, so this is only logged when no earlier search found
            // anything either.
            if (devices.Count == 0)
            {
                Log(LogMessageType.Error, "No USB device found: {0}", friendlyName);
            }
        }

        #endregion

    }
}
