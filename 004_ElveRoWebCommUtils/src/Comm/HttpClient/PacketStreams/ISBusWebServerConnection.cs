/*
 * Declares one call that sends data tagged with a RequestId and a pack value and returns data with
 * an AnswerId and a pack value; both enums are fixed codes.
 */
using System;

namespace ElveRo.WebCommUtils.Comm.HttpClient.PacketStreams {
   public interface ISBusWebServerConnection : IDisposable {
      byte[] PcdWebServer(RequestId requestId, int pack, byte[] data, out AnswerId answerIdNum, out int aPack);
   }


   public enum RequestId {
      RequestPart = 1,
      RequestEnd = 2,
      Next = 7,
      Abort = 8
   }


   public enum AnswerId {
      OK = 0x10,
      DataAvailable = 0x11,
      DataEnd = 0x12,
      NotReady = 0x13,
      ServerBusy = 0x14,
      NoServer = 0x15
   }
}
