/*
 * Holds the nine one-byte fields of a USB interface descriptor, from its length and type to its
 * class codes and string index.
 */
namespace ElveRo.WebCommUtils.Comm.UsbDriver {
   /// <summary>
   /// USB interface descriptor
   /// </summary>
   internal struct InterfaceDescriptor {
      public byte bLength;
      public byte bDescriptorType;
      public byte bInterfaceNumber;
      public byte bAlternateSetting;
      public byte bNumEndpoints;
      public byte bInterfaceClass;
      public byte bInterfaceSubClass;
      public byte bInterfaceProtocol;
      public byte iInterface;
   }
}
