using System;

namespace ElveRo.WebCommUtils.Comm.UsbDriver {
   /// <summary>
   /// Wraps the C++ API Calls of the xxUSB.dll
   /// </summary>
   public interface INativeWrapper {
      /// <summary>
      /// Deletes the Device.<para/>
      /// Use this in a dtor which main
      /// purpose it is to free the used resources of the driver.
      /// </summary>
      void DeleteDevice(nint device);

      /// <summary>
      /// The nint overload is intended for a plain pointer, and the ref overload passes an
      /// Overlapped structure. cbRet receives the number of bytes read.
      /// </summary>
      bool BulkRead(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref uint cbRet, nint ovl);
      bool BulkRead(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref uint cbRet, ref Overlapped ovl);

      /// <summary>
      /// Same two overloads as BulkRead, for writes.
      /// </summary>
      bool BulkWrite(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, nint ovl);
      bool BulkWrite(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref Overlapped ovl);

      /// <summary>
      /// Cancel all pending requests on bulk endpoints (attached to the current
      /// configuration and current interface selected alternative setting)
      /// sychronous and asychronous requests
      /// no real io else than bulk
      /// </summary>
      /// <param name="device"></param>
      /// <returns></returns>
      bool CancelIo(nint device);


      /// <summary>
      /// Resets the selected bulk endpoint
      /// </summary>
      /// <param name="iIndex">the interface</param>
      /// <param name="endpoint">the selected endpoint</param>
      /// <returns>0 on success -1 on error</returns>
      int ResetEndpoint(int device, int iIndex, int endpoint);


      /// <summary>
      /// send a USB RESET request to this device
      /// </summary>
      bool ResetDevice(nint device);


      /// <summary>
      /// As in USB spec target can be  USB_TARGET_DEVICE/TAGET_INTERFACE/TARGET_ENDPOINT
      /// index is interface number for interface or endpoint number i.e. 0x81
      /// feature USB_FEATURE_EP_HALT/REMOTE_WAKEUP
      /// SetFeature and Clearfeature both can be used for HALT feature   
      /// 
      /// </summary>
      /// <returns>0 on success -1 on error</returns>
      int SetFeature(int device, Int16 target, Int16 index, Int16 feature);
      /// <summary>
      /// Counterpart of SetFeature, and it can also clear the endpoint HALT feature.
      /// </summary>
      int ClearFeature(int device, Int16 target, Int16 index, Int16 feature);


      #region Descriptors

      /// <summary>
      /// gets the device desriptor from the driver
      /// </summary>
      bool GetDeviceDescriptor(nint device, ref UsbDeviceDescriptor descriptor);

      /// <summary>
      /// Gets the options from the device descriptor
      /// </summary>
      /// <returns>0 on success</returns>
      int GetConfigurationDescriptor(int device, int index, ref ConfigurationDescriptor descriptor);


      /// <summary>
      /// Gets a string descriptor from a printer.
      /// </summary>
      /// <param name="stringDesc">TypeString of the Printer is saved here</param>
      bool GetStringDescriptor(nint device, int index, Int16 langID, ref StringDescriptor stringDesc);

      #endregion

      #region Configuration Selection

      /// <summary>
      /// low level api that cancels all io  tasks pending on bulk transfer
      /// </summary>
      /// <param name="device"></param>
      /// <returns></returns>
      int CancelIo(int device);

      /// <summary>
      /// Sets the device timeout to value in msecTimeout. A 0 timeout means
      /// infinite timeout, the default.
      /// </summary>
      /// <param name="msecTimeout">time in 1/1000 seconds</param>
      void SetDeviceTimeoutPeriod(int device, int msecTimeout);

      /// <summary>
      /// sets the timeout Handler to the specified (external) handler
      /// </summary>
      void SetDeviceTimeoutHandler(int device, int timeoutHandler);


      /// <summary>
      /// Default Timeout Handler cancels only bulk_transfers with asynchronous 
      /// fashion. Synchronous and control transfers are not handled.
      /// </summary>
      /// <returns>0 on success, -1 on failure</returns>
      int DefaultTimeoutHandler(int device);


      /// <summary>
      /// multiple threads can synchronise them acuire config lock
      /// </summary>
      /// <returns>0 on success -1 on error</returns>
      int AcquireConfigLock(int device);

      /// <summary>
      /// release THE config lock
      /// </summary>
      /// <returns>0 on success, -1 on error</returns>
      int ReleaseConfigLock(int device);


      /// <summary>
      /// find active selected configuration <para/>
      /// Out parameter numInterfaces, interfaceNums are allocated here &lt;- driver
      /// </summary>
      /// <param name="configured">false if not configured</param>
      /// <param name="interfaceNums">selected interface nums</param>
      /// <param name="altNums">selected alternate setting nums</param>
      /// <returns>true on success, false on error</returns>
      bool GetSelectedConfiguration(int device, ref int configured, ref int configNum, ref int numInterfaces, ref int interfaceNums, ref int altNums);


      /// <summary>
      /// pre selected configuration is a temp selection which will not be effective
      /// unless SelectConfiguration() is called!
      /// </summary>
      /// <param name="configNum">config number to select 0 to n</param>
      /// <param name="numInterfaces">number of interface</param>
      /// <param name="interfaceNums">selects interface</param>
      /// <param name="altNums">pre selected alternate setting[s]</param>
      int PreSelectConfiguration(int device, int configNum, int numInterfaces, ref int interfaceNums, ref int altNums);


      /// <summary>
      /// actually select the configuration. any bulk endpoints opened are closed
      /// </summary>
      /// <returns>0 on success, -1 on error</returns>
      int SelectConfiguration(int device);


      /// <summary>
      /// some times only one configuration division one interface totally 
      /// </summary>
      bool SelectSimpleConfiguration(nint device, int configNum, int interfaceNum, int alternate);


      /// <summary>
      /// sets the isochronous packet size 
      /// </summary>
      int SetIsochPacketSize(int device, int iIndex, int endpoint);


      /// <summary>
      /// function not supported yet .. later revisions
      /// </summary>
      int IsochRead(int device, int iIndex, int endpoint, int flags, ref nint buffer, int cb, ref int pcbRet, int pol);

      /// <summary>
      /// function not supported yet .. later revisions
      /// </summary>
      int IsochWrite(int device, int iIndex, int endpoint, int flags, ref nint buffer, int cb, int pol);


      /// <summary>
      /// function not supported yet .. later revisions<para/>
      /// streams the interrupt data from the device
      /// </summary>
      int EnableInterruptMonitoring(int device, int iIndex, int endpoint, int bufferSize);


      /// <summary>
      /// function not supported yet .. later revisions<para/>
      /// stop the interrupt data from the device
      /// </summary>
      int DisableInterruptMonitoring(int device, int iIndex, int endpoint);


      /// <summary>
      /// function not supported yet .. later revisions<para/>
      /// read from the interrupt stream
      /// </summary>
      int ReadInterruptData(int device, int iIndex, int endpoint, ref nint buffer, int cb, ref Overlapped pol);


      /// <summary>
      /// Gets address of the device Overlapped =&gt;Member of Connection
      /// </summary>
      Overlapped GetDeviceOverlapped(nint device, int index);

      #endregion

      #region Vendor Requests
      ///<summary>
      ///</summary>
      ///<returns>0 on success -1 on error</returns>
      bool VendorRead(nint device, int requestType, int recipient, int request,
          int value, int index, nint buffer, ref int cb, nint pol);

      /// <summary>
      /// Sends cb bytes taken from buffer as a vendor request.
      /// </summary>
      bool VendorWrite(nint device, int requestType, int recipient, int request,
          int value, int index, nint buffer, int cb, nint pol);

      #endregion

      #region Retrieving

      /// <summary>
      /// return device handle, currently linux and window implements this method
      /// </summary>
      nint GetDeviceHandle(nint device);

      #endregion


      #region Enumeration

      /// <summary>
      /// Query to the name of next device in the device list and move to the next iterator,
      /// if you reached to the end of iteration, it automaically move to the beginning
      /// as to circular buffer design, device-name is stored in the iterator, use GetDeviceName() function
      /// </summary>
      /// <returns>true if success, false on error or there is no next device</returns>
      bool NextDevice(nint iterator);

      /// <summary>
      /// 
      /// </summary>
      /// <returns>device name in char string format (ex: \\.\XXUSBNT-1</returns>
      string GetDeviceName(nint iterator);


      /// <summary>
      /// The caller must explicitly call to this function before the program ends. 
      /// If not, memory leakage will be occurred.
      /// </summary>
      void DeleteDeviceIterator(nint iterator);

      #endregion


      #region Library Functions

      /// <summary>
      /// creates a new XXUSB <para/>
      /// if there is no available new connection, it returns NULL.
      /// </summary>
      /// <returns>XXUSB_HANDLE</returns>
      nint NewDevice();


      /// <summary>
      /// tries to connect to the device from its device name (xxusb-1, xxusb-2)
      /// d will be modified to the new mapped device name, available device list will be sorted.
      /// This function is only for advanced users who use   
      /// unchangeable names to identify devices or so... 
      /// 
      /// this function method is not operated on Linux platform 
      /// </summary>   
      bool ConnectDevice(nint device, string name);



      /// <summary>
      /// Override setDriverkey() of existing device object
      /// </summary>
      /// <param name="key0"></param>
      /// <param name="key1"></param>
      /// <param name="reserved"></param>
      bool InitializeLibrary(UInt32 key0, UInt32 key1, nint reserved);

      /// <summary>
      /// Clean up all managed objects after InitializeLibrary();
      /// </summary>
      int CleanupLibrary();

      /// <summary>
      /// NOTE: This is only for advanced usage of the library. <para/>
      ///  For internal use of the driver.
      /// </summary>
      void AssertionFailure(string fileName, int lineNumber);

      /// <summary>
      /// creates a new iterator over the devices matching the given filter.
      /// </summary>
      nint NewDeviceIterator(string fileterName);

      /// <summary>
      /// gets the first interface descriptor of the given configuration descriptor.
      /// </summary>
      int GetFirstInterfaceDescriptor(ref ConfigurationDescriptor configDescriptor);

      /// <summary>
      /// gets the interface descriptor following the given one.
      /// </summary>
      int GetNextInterfaceDescriptor(int configDescriptor, int interfaceDescriptor);

      /// <summary>
      /// gets the first endpoint descriptor of the given interface descriptor.
      /// </summary>
      int GetFirstEndpointDescriptor(int interfaceDescriptor);

      /// <summary>
      /// gets the versions of the library and the driver.
      /// </summary>
      void GetVersion(ref int libVersion, ref int driverVersion);

      /// <summary>
      /// retuns the firendly name of the given Device.
      /// </summary>
      /// <param name="name">device name to retrieve friendly name</param>
      /// <returns>the friendly name</returns>
      string GetFriendlyName(string name);

      #endregion
   }
}
