using System;

namespace ElveRo.WebCommUtils.Logging {
   /// <summary>
   /// Formats bytes as hex only when a log message is actually written.
   /// </summary>
   public class HexFormater {
      private readonly byte[] data;

      public HexFormater(byte[] data) {
         this.data = data;
      }

      public override string ToString() {
         return data == null ? "" : BitConverter.ToString(data).Replace('-', ' ');
      }
   }
}
