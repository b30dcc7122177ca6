/*
 * Holds the six fields of a USB endpoint descriptor, each stored as one byte.
 */
namespace ElveRo.WebCommUtils.Comm.UsbDriver {
   /// <summary>
   /// USB endpoint descriptor
   /// </summary>
   internal struct EndPointDescriptor {
      public byte bLength;
      public byte bDescriptorType;
      public byte bEndpointAddress;
      public byte bmAttributes;
      public byte wMaxPacketSize;
      public byte bInterval;
   }
}
