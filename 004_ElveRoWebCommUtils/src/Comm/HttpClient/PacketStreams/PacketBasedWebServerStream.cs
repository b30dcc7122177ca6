/*
 * Adapts an IPacketConnection to the Stream API for one request/response exchange. Write buffers
 * data and sends every full MaxPacketSize chunk, keeping the tail in leftover. RequestComplete
 * must then be called to send that tail as the last packet and release Read. Read blocks until
 * then and rethrows any send failure as IOException. It hands out each response packet across as
 * many calls as the caller's count needs, and returns 0 once the last packet is drained. Seeking,
 * length and position are not supported.
 */
using System;
using System.IO;
using System.Threading;

namespace ElveRo.WebCommUtils.Comm.HttpClient.PacketStreams {
   /// <summary>
   /// Bridges a Stream API onto an IPacketConnection: writes are cut into packets of MaxPacketSize,
   /// and each read returns data from at most one response packet.
   /// </summary>
   public class PacketBasedWebServerStream : Stream {
      /// <summary>
      /// Set by RequestComplete even when sending failed; Read polls it every 10 ms and does not
      /// proceed before it is true.
      /// </summary>
      private bool requestSent;
      /// <summary>
      /// Bytes written but not yet sent; after Write returns it is never longer than MaxPacketSize.
      /// </summary>
      private byte[] leftover = new byte[0];
      private byte[] pendingResponse = new byte[0];
      private bool responseComplete;
      private Exception exceptionToThrow;

      private readonly IPacketConnection connection;


      public PacketBasedWebServerStream(IPacketConnection connection) {
         this.connection = connection;
      }


      public override void Write(byte[] buffer, int offset, int count) {
         byte[] totalBuf = MergeLeftOverWithBuffer(buffer, offset, count);
         int offsetInTotal = 0;

         // Strictly greater, so a tail of exactly MaxPacketSize stays in leftover for the last
         // packet. With a size of 225, writing 500 bytes sends two packets and keeps 50; writing
         // 450 bytes sends one packet and keeps 225.
         while (totalBuf.Length - offsetInTotal > connection.MaxPacketSize) {
            byte[] subBuf = new byte[connection.MaxPacketSize];
            Array.Copy(totalBuf, offsetInTotal, subBuf, 0, connection.MaxPacketSize);
            connection.SendRequestPacket(subBuf, false);
            offsetInTotal += subBuf.Length;
         }

         leftover = new byte[totalBuf.Length - offsetInTotal];
         Array.Copy(totalBuf, offsetInTotal, leftover, 0, leftover.Length);
      }

      public void RequestComplete() {
         try {
            connection.SendRequestPacket(leftover, true);
         } catch (Exception e) {
            exceptionToThrow = e;
         }
         requestSent = true;
      }



      public override int Read(byte[] buffer, int offset, int count) {
         while (!requestSent) {
            Thread.Sleep(10);
         }

         if (exceptionToThrow != null) {
            throw new IOException("Error sending request", exceptionToThrow);
         }

         // Returns 0 (end of stream) only after the last packet was fetched and fully handed out.
         if (responseComplete && pendingResponse.Length == 0) {
            return 0;
         }

         // At most count bytes are copied into buffer; the rest of the packet is held in
         // pendingResponse and returned by later calls.
         if (pendingResponse.Length == 0) {
            byte[] data = connection.GetResponsePacket(out responseComplete);
            pendingResponse = data;
         }

         int copied = Math.Min(count, pendingResponse.Length);
         Array.Copy(pendingResponse, 0, buffer, offset, copied);
         byte[] rest = new byte[pendingResponse.Length - copied];
         Array.Copy(pendingResponse, copied, rest, 0, rest.Length);
         pendingResponse = rest;
         return copied;
      }




      /// <summary>
      /// Prepends leftover to the new bytes so packets are cut from one continuous sequence across
      /// Write calls.
      /// </summary>
      private byte[] MergeLeftOverWithBuffer(byte[] buffer, int offset, int count) {
         var totalBuf = new byte[leftover.Length + count];
         Array.Copy(leftover, 0, totalBuf, 0, leftover.Length);
         Array.Copy(buffer, offset, totalBuf, leftover.Length, count);
         return totalBuf;
      }


      public override void Flush() {}

      public override bool CanRead { get { return true; } }

      public override bool CanSeek { get { return false; } }

      public override bool CanWrite { get { return true; } }

      public override long Length { get { throw new NotImplementedException(); } }

      public override long Position {
         get { throw new NotImplementedException(); }
         set { throw new NotImplementedException(); }
      }

      public override long Seek(long offset, SeekOrigin origin) { throw new NotImplementedException(); }


      public override void SetLength(long value) { throw new NotImplementedException(); }
   }
}
