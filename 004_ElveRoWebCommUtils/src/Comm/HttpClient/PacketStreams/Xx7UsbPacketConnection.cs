/*
 * Implements IPacketConnection over a USB Device with two framing layers. Each payload gets a
 * 5-byte header whose fifth byte is 0 on the last packet. That packet is wrapped in a USB telegram
 * with a 4-byte big-endian length and an XOR checksum byte, and it is read back in bulk reads of
 * at most 64 bytes. Each request packet sent must be answered by the exact DK_OK telegram, and
 * each response packet received is acknowledged by sending DK_OK. devLock is taken only in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ElveRo.WebCommUtils.Comm.UsbDriver;
using ElveRo.WebCommUtils.Logging;
using ALoggable = ElveRo.WebCommUtils.Logging.ALoggable;

namespace ElveRo.WebCommUtils.Comm.HttpClient.PacketStreams {
   public class Xx7UsbPacketConnection : ALoggable, IPacketConnection {
      const int MAX_TELEGRAM_SIZE = 230;
      const int EXT_DK_HEADER_SIZE = 5; // DK XX7 with extensions as written by Air & Water Web Server  
      /// <summary>
      /// 225 payload bytes per packet, so the 5-byte header plus payload fill a 230-byte telegram.
      /// </summary>
      const int MAX_DATA_PACKET = MAX_TELEGRAM_SIZE - EXT_DK_HEADER_SIZE;

      const int MAX_READBUF = 64; // USB Bulk Read is maximally 64 bytes on xx7USB
      const int DELAY_AFTER_SENDING_TELEGRAM = 0; // delay in User-Lib in XxInit
      const int DELAY_BEFORE_READING = 0; // delay in User-Lib in Receiver
      /// <summary>
      /// Milliseconds. DELAY_BEFORE_GET is slept after the last request packet;
      /// DELAY_BETWEEN_TWO_REQUESTS is the minimum gap that StartNewRequest enforces.
      /// </summary>
      const int DELAY_BEFORE_GET = 30;
      const int DELAY_BETWEEN_TWO_REQUESTS = 20;
      /// <summary>
      /// ABORT_TIMEOUT is the whole effect of SendAbort, which only waits this long.
      /// DUMMY_READ_TIMEOUT replaces the device timeout during DummyRead.
      /// </summary>
      const int ABORT_TIMEOUT = 2500;
      const int DUMMY_READ_TIMEOUT = 100;

      readonly byte[] DK_OK = { 0x00, 0x0c, 0x7f, 0x7f, 0x00, 0x4f, 0x4b, 0x00 };
      private Device device;


      readonly object devLock = new object();
      /// <summary>
      /// Starts at construction time and is updated whenever a last response packet arrives;
      /// StartNewRequest measures its gap from here.
      /// </summary>
      private DateTime endOfLastRequest = DateTime.Now;


      public Xx7UsbPacketConnection(Device dev) {
         device = dev;
         // A failed configuration selection is only logged as a warning after a 200 ms pause;
         // construction still succeeds.
         try {
            dev.SelectSimpleConfiguration(0, 0, 0);
         } catch {
            Thread.Sleep(200);
            Log(LogMessageType.Warning, "xx7Usb: SelectSimpleConfiguration failed.");
         }
      }

      public void Dispose() {
         lock (devLock) {
            if (device == null) {
               return;
            }

            device.Delete();
            device = null;
         }
         Log(LogMessageType.Trace, "xx7Usb: Device deleted");
      }

      public int MaxPacketSize { get { return MAX_DATA_PACKET; } }

      public void StartNewRequest() {
         // Example: if 5 ms passed since the last response ended, it sleeps 15 ms; at 20 ms or
         // more it does not wait.
         var elapsed = (int) (DateTime.Now - endOfLastRequest).TotalMilliseconds;
         if (DELAY_BETWEEN_TWO_REQUESTS > elapsed) {
            Thread.Sleep(DELAY_BETWEEN_TWO_REQUESTS - elapsed);
         }
      }

      public void SendRequestPacket(byte[] data, bool isLastPacketOfRequest) {
         byte[] extDkPacket = MakeExtDkPacket(data, isLastPacketOfRequest);
         Log(LogMessageType.Trace, "xx7Usb: Sending request packet. Data size: {0}, isLast: {1}", data.Length, isLastPacketOfRequest);
         // Send, then ReceiveOk: any reply other than the exact DK_OK telegram throws
         // CommException.
         SendXx7UsbTelegram(extDkPacket, device);
         ReceiveOk(device);
         if (isLastPacketOfRequest) {
            Thread.Sleep(DELAY_BEFORE_GET);
         }
      }

      public byte[] GetResponsePacket(out bool lastPacketReceived) {
         byte[] data = ReceiveXx7UsbTelegram(device);
         // Fewer than 5 bytes cannot hold the header whose fifth byte carries the last-packet
         // flag.
         if (data.Length < EXT_DK_HEADER_SIZE) {
            Log(LogMessageType.Error, "xx7Usb: Invalid packet received. Too small: {0}", new HexFormater(data));
            throw new CommException("Invalid packet received. Too small.", "GetResource");
         }

         lastPacketReceived = IsLastPacket(data);
         Log(LogMessageType.Trace, "xx7Usb: Received part of answer. last: {0}", lastPacketReceived);
         // Each received packet is acknowledged with DK_OK before its payload is returned.
         SendOk(device);

         var ret = new byte[data.Length - EXT_DK_HEADER_SIZE];
         Array.Copy(data, EXT_DK_HEADER_SIZE, ret, 0, ret.Length);
         if (lastPacketReceived) {
            endOfLastRequest = DateTime.Now;
         }
         return ret;
      }


      public void SendAbort() {
         Log(LogMessageType.Trace, "xx7Usb: Aborting request");
         Thread.Sleep(ABORT_TIMEOUT);
      }


      /// <summary>
      /// Reads up to 64 bytes with a 100 ms timeout and discards them. Failures are only logged,
      /// and the old timeout is restored either way.
      /// </summary>
      private void DummyRead() {
         var oldTimeout = device.Timeout;
         device.Timeout = DUMMY_READ_TIMEOUT;
         try {
            var buffer = device.BulkRead(0, 0, 0, MAX_READBUF);
            Log(LogMessageType.Trace, "xx7Usb: DummyRead read  {0} bytes: {1}", buffer.Length, new HexFormater(buffer));
         } catch (Exception e) {
            Log(LogMessageType.Warning, "xx7Usb: DummyRead failed: {0}", e.Message);
         }
         device.Timeout = oldTimeout;
      }



      #region DK Level

      /// <summary>
      /// Byte 4 is 1 for packets that continue and 0 for the last one; IsLastPacket reads the same
      /// position.
      /// </summary>
      private static byte[] MakeExtDkPacket(byte[] data, bool isLast) {
         var ret = new byte[data.Length + EXT_DK_HEADER_SIZE];
         ret[0] = 0x00;
         ret[1] = 0x0c; // 0x0c = 0x0d DK XX7 -> AWWS Extension
         ret[2] = 0x7f;
         ret[3] = 0x7f;
         ret[4] = (byte) (isLast ? 0 : 1);
         Array.Copy(data, 0, ret, EXT_DK_HEADER_SIZE, data.Length);
         return ret;
      }

      private static bool IsLastPacket(IList<byte> packet) {
         return packet[4] == 0;
      }

      private void SendOk(Device dev) {
         Log(LogMessageType.Trace, "xx7Usb: Sending DK OK");
         SendXx7UsbTelegram(DK_OK, dev);
      }

      private void ReceiveOk(Device dev) {
         Log(LogMessageType.Trace, "xx7Usb: Trying to receive DK OK");
         var response = ReceiveXx7UsbTelegram(dev);

         // Both the length and every byte must match DK_OK; otherwise CommException is thrown
         // after logging the reply.
         if (response.Length != DK_OK.Length) {
            Log(LogMessageType.Error, "xx7Usb: Expected DK OK but got: {0} ", new HexFormater(response));
            throw new CommException("Expected OK but received telegram size is wrong.", "ReceiveOk");
         }

         for (int i = 0; i < DK_OK.Length; i++) {
            if (response[i] != DK_OK[i]) {
               Log(LogMessageType.Error, "xx7Usb: Expected DK OK but got: {0} ", new HexFormater(response));
               throw new CommException("Expected OK but received something else.", "ReceiveOk");
            }
         }
         Log(LogMessageType.Trace, "xx7Usb: Received DK OK");
      }

      #endregion

      #region USB Driver Level

      /// <summary>
      /// Frame: bytes 0-3 hold the payload length big-endian, byte 5 holds the XOR of all payload
      /// bytes, bytes 4, 6 and 7 are zero, and the payload follows. Example: payload 0x01 0x02
      /// gives length 00 00 00 02 and checksum 0x03.
      /// </summary>
      private void SendXx7UsbTelegram(IList<byte> data, Device dev) {
         var size = data.Count;
         var usbPacket = new byte[size + 8];

         usbPacket[0] = (byte) ((size >> 24) & 0xff);
         usbPacket[1] = (byte) ((size >> 16) & 0xff);
         usbPacket[2] = (byte) ((size >> 8) & 0xff);
         usbPacket[3] = (byte) (size & 0xff);

         usbPacket[4] = 0; // CRC
         usbPacket[6] = 0; // reserved
         usbPacket[7] = 0; // reserved

         byte crc = 0;
         for (int i = 0; i < size; i++) {
            usbPacket[8 + i] = data[i];
            crc ^= data[i];
         }

         usbPacket[5] = crc;

         Log(LogMessageType.Telegram, "xx7Usb: Sending > {0} ", new HexFormater(usbPacket));
         try {
            dev.BulkWrite(0, 1, 0, usbPacket);
            Thread.Sleep(DELAY_AFTER_SENDING_TELEGRAM);
         } catch (Exception ex) {
            Log(LogMessageType.Error, "xx7Usb: Send failed: {0} ", ex.Message);
            throw new CommException("Send to the USB device failed", "SendXx7UsbTelegram");
         }
      }


      private byte[] ReceiveXx7UsbTelegram(Device dev) {
         byte[] data;
         bool readBufferWasFull;
         try {
            // The first bulk read of up to 64 bytes carries the 8-byte frame header plus the start
            // of the payload.
            data = dev.BulkRead(0, 0, 0, MAX_READBUF);
            readBufferWasFull = data.Length == MAX_READBUF;
            Log(LogMessageType.Telegram, "xx7Usb: Received > {0} ", new HexFormater(data));
         } catch (Exception ex) {
            Log(LogMessageType.Error, "xx7Usb: Receive failed: {0} ", ex.Message);
            throw new CommException("Receiving data from the USB device failed", "ReceiveXx7UsbTelegram");
         }

         // Fewer than 8 bytes cannot hold the frame header.
         if (data.Length < 8) {
            Log(LogMessageType.Error, "xx7Usb: Receive too little USB data.");
            throw new CommException("Received too little USB data.", "ReceiveXx7UsbTelegram");
         }

         // long size
         int payloadLength = 0;
         // The length is rebuilt big-endian from bytes 0-3; byte 4 and bytes 6-7 are not checked.
         payloadLength += data[0] << 24;
         payloadLength += data[1] << 16;
         payloadLength += data[2] << 8;
         payloadLength += data[3];

         // crc
         int receivedCrc = data[5];

         // The first read may not exceed the announced payload; a shorter read is allowed and
         // completed below.
         if (data.Length - 8 > payloadLength) {
            Log(LogMessageType.Error, "xx7Usb: Receive too much USB data.");
            throw new CommException("Received too much USB data.", "ReceiveXx7UsbTelegram");
         }

         byte[] ret = new byte[payloadLength];
         int crc = 0;
         for (int i = 8; i < data.Length; i++) {
            ret[i - 8] = data[i];
            crc ^= data[i];
         }

         // Keeps reading chunks of at most 64 bytes until payloadLength bytes are collected.
         // Example: a 230-byte payload arrives as 56 bytes in the first read, then 64, 64 and 46.
         int dataOffset = data.Length - 8;
         while (dataOffset != payloadLength) {
            int toRead = Math.Min(payloadLength - dataOffset, MAX_READBUF);
            byte[] buf;
            try {
               Thread.Sleep(DELAY_BEFORE_READING);
               buf = dev.BulkRead(0, 0, 0, (uint) toRead);
               readBufferWasFull = data.Length == toRead;
               Log(LogMessageType.Telegram, "xx7Usb: Received > {0} ", new HexFormater(buf));
            } catch (Exception ex) {
               Log(LogMessageType.Error, "xx7Usb: Receive failed: {0} ", ex.Message);
               throw new CommException("Receiving data from the USB device failed", "ReceiveXx7UsbTelegram");
            }
            for (int i = 0; i < buf.Length; i++) {
               ret[dataOffset + i] = buf[i];
               crc ^= buf[i];
            }
            dataOffset += buf.Length;
         }

         // The checksum is the XOR of every payload byte across all reads, compared with byte 5 of
         // the frame.
         if (crc != receivedCrc) {
            Log(LogMessageType.Error, "xx7Usb: CRC failure. Expected: {0}, is: {1}", receivedCrc, crc);
            throw new CommException("Invalid data recieved, checksum error.", "ReceiveXx7UsbTelegram");
         }

         // When readBufferWasFull is set, one extra bulk read is issued and its bytes are
         // discarded.
         if (readBufferWasFull) {
            DummyRead(); // helps KW Devices
         }
         return ret;
      }

      #endregion
   }
}
