/*
 * Packet link contract: request packets go out with the last one flagged, then response packets
 * are read until one reports last.
 */
using System;

namespace ElveRo.WebCommUtils.Comm.HttpClient.PacketStreams {
   public interface IPacketConnection : IDisposable {
      int MaxPacketSize { get;}
      void StartNewRequest();
      void SendRequestPacket(byte[] data, bool isLastPacketOfRequest);
      byte[] GetResponsePacket(out bool lastPacketReceived);
      void SendAbort();
   }
}
