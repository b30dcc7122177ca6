/*
 * Holds the fields of a USB configuration descriptor as laid out in the USB specification,
 * including wTotalLength and MaxPower.
 */
namespace ElveRo.WebCommUtils.Comm.UsbDriver {
   /// <summary>
   /// USB configuration descriptor
   /// </summary>
   public struct ConfigurationDescriptor {
      public byte bLength;
      public byte bDescriptorType;
      public short wTotalLength;
      public byte bNumInterfaces;
      public byte bConfigurationValue;
      public byte iConfiguration;
      public byte bmAttributes;
      public byte MaxPower;
   }
}
