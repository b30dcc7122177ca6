using System;

namespace ElveRo.WebCommUtils.Comm.UsbDriver {
   /// <summary>
   /// kinds of devices to include when querying for USB devices
   /// </summary>
   [Flags]
   public enum QueryOptions {
      /// <summary>
      /// Flag values are powers of two, so options can be combined with a bitwise OR.
      /// </summary>
      xx7 = 1,
      Classic = 2,
      LanverexDriver = 4,
      DriverX = 8,
      VendorId = LanverexDriver | DriverX,
      DevicePath = xx7 | Classic
   }
}
