using System;

namespace ElveRo.WebCommUtils.Comm.UsbDriver {
   /// <summary>
   /// Represents the connection to a USB Device
   /// </summary>
   public interface IDevice : IDisposable {
      /// <summary>
      /// Gets or Sets the Timeout for Reads and Writes in ms
      /// </summary>
      int Timeout { get; set; }

      /// <summary>
      /// Gets the DeviceType name
      /// </summary>
      string Name { get; }
      
      /// <summary>
      /// Gets or Sets the serial number of the device
      /// </summary>
      string Serial { get; set; }


      /// <summary>
      /// Cleans the Resourced used to talk to the device.
      /// </summary>
      void Delete();

      /// <summary>
      /// can be used to get the device out of some improper state. 
      /// <para/> 
      /// Use it to fix a misbehaved device instead of waiting for the timeout to expire.
      /// </summary>
      void Reset();



      /// <summary>
      /// Queries the Device Descriptor from the Device.
      /// </summary>
      /// <returns>Device Descriptor</returns>
      UsbDeviceDescriptor GetDeviceDescriptor();

      /// <summary>
      /// Gets all the Strings from the Printer. 
      /// might contain the printer's name
      /// </summary>
      /// <param name="index">0 returns all available</param>
      /// <param name="langId">0 for all languages</param>
      /// <returns>StringDescriptor containing all Descriptors</returns>
      StringDescriptor GetStringDescriptor(int index, short langId);



      /// <summary>
      /// Selects the specified Setting from the Printer
      /// </summary>
      /// <param name="configNum">0</param>
      /// <param name="interfaceNum">0</param>
      /// <param name="alternate">0</param>
      void SelectSimpleConfiguration(int configNum, int interfaceNum, int alternate);

      /// <summary>
      /// sends raw Vendor Requests to the xxUSB
      /// </summary>
      void VendorWrite(int requestType, int recipient, int request, int value, int index, byte[] buf);
      /// <summary>
      /// sends raw Vendor Requests to the xxUSB
      /// </summary>
      void VendorRead(int requestType, int recipient, int request, int value, int index, ref byte[] buf);

      

      /// <summary>
      /// writes data to the iface + endpoint with the specified flags.
      /// </summary>
      /// <param name="iface">Number of the selected Interface equal to index of the alternative setting number</param>
      /// <param name="endpoint">Number of the Endpoint to read from</param>
      /// <param name="flags">Optional settings</param>
      /// <param name="data">Byte array to send to the device</param>
      void BulkWrite(uint iface, uint endpoint, uint flags, byte[] data);

      /// <summary>
      /// reads data from the iface + endpoint with the specified flags and rdBufSize 
      /// 
      /// and returns it in a byte array (precisely its length) 
      /// </summary>
      /// <param name="iface">Number of the selected Interface equal to index of the alternative setting number</param>
      /// <param name="endpoint">Number of the Endpoint to read from</param>
      /// <param name="flags">Optional settings</param>
      /// <param name="rdBufSize">Maximum buffer size of read buffer</param>
      /// <returns>Byte array of the received data</returns>
      byte[] BulkRead(uint iface, uint endpoint, uint flags, uint rdBufSize);
   }
}
