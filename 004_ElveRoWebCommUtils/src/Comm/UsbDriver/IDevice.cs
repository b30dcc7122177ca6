namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;

    /// <summary>
    /// IDevice defines the common interface for devices implementing the USB protocol.
    /// </summary>
    public interface IDevice : IDisposable
    {
        /// <summary>
        /// Deletes the device.
        /// </summary>
        void Delete();
        /// <summary>
        /// Resets the device to its factory state.
        /// </summary>
        void Reset();
        /// <summary>
        /// Get a UsbDeviceDescriptor object.
        /// </summary>
        /// <returns></returns>
        UsbDeviceDescriptor GetDeviceDescriptor();
        /// <summary>
        /// Get a StringDescriptor object.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="langId"></param>
        /// <returns></returns>
        StringDescriptor GetStringDescriptor(int index, short langId);
        /// <summary>
        /// Perform a simple configuration selection -
        /// uses the 1st alternate config. available.
        /// </summary>
        /// <param name="configNum"></param>
        /// <param name="interfaceNum"></param>
        /// <param name="alternate"></param>
        void SelectSimpleConfiguration(int configNum, int interfaceNum, int alternate);

        /// <summary>
        /// Timeout protperty used for all USB operations involving sending or receiving.
        /// </summary>
        int Timeout { get; set; }

        /// <summary>
        /// Miscellaneous method allowing to send any kind of command to the USB device.
        /// 
        /// For more information on the parameters, see DriverX U2XXdriver.pdf
        /// </summary>
        /// <param name="requestType"></param>
        /// <param name="recipient"></param>
        /// <param name="request"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <param name="buf"></param>
        void VendorWrite(int requestType, int recipient, int request, int value, int index, byte[] buf);

        /// <summary>
        /// Miscellaneous method allowing to get any kind of data from the USB device.
        /// 
        /// For more information on the parameters, see DriverX U2XXdriver.pdf
        /// </summary>
        /// <param name="requestType"></param>
        /// <param name="recipient"></param>
        /// <param name="request"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <param name="buf"></param>
        void VendorRead(int requestType, int recipient, int request, int value, int index, ref byte[] buf);

        /// <summary>
        /// Low level method to write data to the USB device.
        /// 
        /// For more information on the parameters, see DriverX U2XXdriver.pdf
        /// </summary>
        /// <param name="iface"></param>
        /// <param name="endpoint"></param>
        /// <param name="flags"></param>
        /// <param name="data"></param>
        void BulkWrite(uint iface, uint endpoint, uint flags, byte[] data);

        /// <summary>
        /// Low level method to read data from the USB device.
        /// 
        /// For more information on the parameters, see DriverX U2XXdriver.pdf
        /// </summary>
        /// <param name="iface"></param>
        /// <param name="endpoint"></param>
        /// <param name="flags"></param>
        /// <param name="rdBufSize"></param>
        /// <returns></returns>
        byte[] BulkRead(uint iface, uint endpoint, uint flags, uint rdBufSize);
    }
}
