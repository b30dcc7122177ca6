// Base of the stand-ins for the vendor USB libraries (DriverXWrapper, LanverexUsbWrapper): the native libraries and
// their driver do not exist on these machines. Every INativeWrapper member that the code never calls is refused here;
// the two stand-ins override only the members that are called.
namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;

    public abstract class NativeWrapperStandIn : INativeWrapper
    {
        public virtual void DeleteDevice(nint device) { throw new NotSupportedException(); }
        public virtual bool BulkRead(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref uint cbRet, nint ovl) { throw new NotSupportedException(); }
        public virtual bool BulkRead(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref uint cbRet, ref Overlapped ovl) { throw new NotSupportedException(); }
        public virtual bool BulkWrite(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, nint ovl) { throw new NotSupportedException(); }
        public virtual bool BulkWrite(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref Overlapped ovl) { throw new NotSupportedException(); }
        public virtual bool CancelIo(nint device) { throw new NotSupportedException(); }
        public int ResetEndpoint(int device, int iIndex, int endpoint) { throw new NotSupportedException(); }
        public bool ResetDevice(nint device) { throw new NotSupportedException(); }
        public int SetFeature(int device, short target, short index, short feature) { throw new NotSupportedException(); }
        public int ClearFeature(int device, short target, short index, short feature) { throw new NotSupportedException(); }
        public virtual bool GetDeviceDescriptor(nint device, ref UsbDeviceDescriptor descriptor) { throw new NotSupportedException(); }
        public int GetConfigurationDescriptor(int device, int index, ref ConfigurationDescriptor descriptor) { throw new NotSupportedException(); }
        public virtual bool GetStringDescriptor(nint device, int index, short langID, ref StringDescriptor stringDesc) { throw new NotSupportedException(); }
        public int CancelIo(int device) { throw new NotSupportedException(); }
        public void SetDeviceTimeoutPeriod(int device, int msecTimeout) { throw new NotSupportedException(); }
        public void SetDeviceTimeoutHandler(int device, int timeoutHandler) { throw new NotSupportedException(); }
        public int DefaultTimeoutHandler(int device) { throw new NotSupportedException(); }
        public int AcquireConfigLock(int device) { throw new NotSupportedException(); }
        public int ReleaseConfigLock(int device) { throw new NotSupportedException(); }
        public bool GetSelectedConfiguration(int device, ref int configured, ref int configNum, ref int numInterfaces, ref int interfaceNums, ref int altNums) { throw new NotSupportedException(); }
        public int PreSelectConfiguration(int device, int configNum, int numInterfaces, ref int interfaceNums, ref int altNums) { throw new NotSupportedException(); }
        public int SelectConfiguration(int device) { throw new NotSupportedException(); }
        public virtual bool SelectSimpleConfiguration(nint device, int configNum, int interfaceNum, int alternate) { throw new NotSupportedException(); }
        public int SetIsochPacketSize(int device, int iIndex, int endpoint) { throw new NotSupportedException(); }
        public int IsochRead(int device, int iIndex, int endpoint, int flags, ref nint buffer, int cb, ref int pcbRet, int pol) { throw new NotSupportedException(); }
        public int IsochWrite(int device, int iIndex, int endpoint, int flags, ref nint buffer, int cb, int pol) { throw new NotSupportedException(); }
        public int EnableInterruptMonitoring(int device, int iIndex, int endpoint, int bufferSize) { throw new NotSupportedException(); }
        public int DisableInterruptMonitoring(int device, int iIndex, int endpoint) { throw new NotSupportedException(); }
        public int ReadInterruptData(int device, int iIndex, int endpoint, ref nint buffer, int cb, ref Overlapped pol) { throw new NotSupportedException(); }
        public Overlapped GetDeviceOverlapped(nint device, int index) { throw new NotSupportedException(); }
        public bool VendorRead(nint device, int requestType, int recipient, int request, int value, int index, nint buffer, ref int cb, nint pol) { throw new NotSupportedException(); }
        public bool VendorWrite(nint device, int requestType, int recipient, int request, int value, int index, nint buffer, int cb, nint pol) { throw new NotSupportedException(); }
        public virtual nint GetDeviceHandle(nint device) { throw new NotSupportedException(); }
        public virtual bool NextDevice(nint iterator) { throw new NotSupportedException(); }
        public virtual string GetDeviceName(nint iterator) { throw new NotSupportedException(); }
        public virtual void DeleteDeviceIterator(nint iterator) { throw new NotSupportedException(); }
        public virtual nint NewDevice() { throw new NotSupportedException(); }
        public virtual bool ConnectDevice(nint device, string name) { throw new NotSupportedException(); }
        public virtual bool InitializeLibrary(uint key0, uint key1, nint reserved) { throw new NotSupportedException(); }
        public int CleanupLibrary() { throw new NotSupportedException(); }
        public void AssertionFailure(string fileName, int lineNumber) { throw new NotSupportedException(); }
        public virtual nint NewDeviceIterator(string fileterName) { throw new NotSupportedException(); }
        public int GetFirstInterfaceDescriptor(ref ConfigurationDescriptor configDescriptor) { throw new NotSupportedException(); }
        public int GetNextInterfaceDescriptor(int configDescriptor, int interfaceDescriptor) { throw new NotSupportedException(); }
        public int GetFirstEndpointDescriptor(int interfaceDescriptor) { throw new NotSupportedException(); }
        public void GetVersion(ref int libVersion, ref int driverVersion) { throw new NotSupportedException(); }
        public string GetFriendlyName(string name) { throw new NotSupportedException(); }
    }
}
