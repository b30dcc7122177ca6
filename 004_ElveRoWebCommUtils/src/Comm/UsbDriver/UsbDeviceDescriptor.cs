/*
 * Holds the USB device descriptor fields that the native driver fills through
 * Device.GetDeviceDescriptor; DeviceFinder reads iSerialNumber to fetch the serial string.
 */
namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    /// <summary>
    /// Structure used to get information about a USB device.
    /// </summary>
    public struct UsbDeviceDescriptor
    {
        public byte bLength;
        public byte bDescriptorType;
        public short bcdUSB;
        public byte bDeviceClass;
        public byte bDeviceSubClass;
        public byte bDeviceProtocol;
        public byte bMaxPacketSize0;
        public short idVendor;
        public short idProduct;
        public short bcdDevice;
        public byte iManufacturer;
        public byte iProduct;
        public byte iSerialNumber;
        public byte bNumConfigurations;

        public override string ToString()
        {
            // Vendor and product ids print as signed decimal shorts, so values of 0x8000 or above
            // appear negative.
            return string.Format("vid: {0}, pid: {1}, dev: {2}, manu: {3}, prod: {4}, ser: {5}, maxPacket: {6}",
                idVendor, idProduct, bcdDevice, iManufacturer, iProduct, iSerialNumber, bMaxPacketSize0);
        }
    }
}
