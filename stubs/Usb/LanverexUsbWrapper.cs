// Stand-in for the Lanverex vendor USB library (xxUSB) and the xx7 controllers attached to it: neither the native
// library, its driver nor a device exist on these machines. Each emulated device speaks the xx7 USB framing that
// Xx7UsbPacketConnection uses (telegram = 4-byte big-endian length, 0, XOR of the payload, 0, 0, payload; DK packets
// "00 0c 7f 7f <0 last / 1 more>" + data, each acknowledged with DK OK) and carries the HTTP request inside to a
// controller stand-in (stubs/PcdStandIn) over TCP, cutting its reply into DK packets for the host to read.
// The environment variable PCD_USB_STANDIN lists the controllers, one device each: "127.0.0.1:80[,host:port...]";
// "none" means the driver is installed but no device is attached; unset means no driver.
namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;

    public class LanverexUsbWrapper : NativeWrapperStandIn
    {
        public const string EnvironmentVariable = "PCD_USB_STANDIN";
        private const string Xx7FriendlyName = "Lanverex_xx7_PCD";
        private const int MaxDataPacket = 225;
        private static readonly byte[] DkOk = { 0x00, 0x0c, 0x7f, 0x7f, 0x00, 0x4f, 0x4b, 0x00 };

        private readonly object sync = new object();
        private readonly Dictionary<nint, Iterator> iterators = new Dictionary<nint, Iterator>();
        private readonly Dictionary<nint, Xx7Device> devices = new Dictionary<nint, Xx7Device>();
        private int lastHandle;

        private class Iterator
        {
            public string[] Names;
            public int Position = -1;
        }

        private class Xx7Device
        {
            public string Address;
            public readonly Queue<byte[]> ToHost = new Queue<byte[]>();
            public byte[] Current;
            public int Offset;
            public readonly MemoryStream Request = new MemoryStream();
            public Queue<byte[]> Response;
        }

        private static string[] Addresses()
        {
            var list = Environment.GetEnvironmentVariable(EnvironmentVariable) ?? string.Empty;
            return list.Split(',').Where(a => a.Contains(":")).ToArray();
        }

        public bool InitializeLibrary(IntPtr reserved, int flags)
        {
            return true;
        }

        public override nint NewDeviceIterator(string fileterName)
        {
            lock (sync)
            {
                var names = fileterName == Xx7FriendlyName ? Addresses().Select((a, i) => @"\\.\XXUSB-" + i).ToArray() : new string[0];
                iterators[++lastHandle] = new Iterator { Names = names };
                return lastHandle;
            }
        }

        public override bool NextDevice(nint iterator)
        {
            lock (sync)
            {
                var it = iterators[iterator];
                return ++it.Position < it.Names.Length;
            }
        }

        public override string GetDeviceName(nint iterator)
        {
            lock (sync)
            {
                var it = iterators[iterator];
                return it.Names[it.Position];
            }
        }

        public override void DeleteDeviceIterator(nint iterator)
        {
            lock (sync)
            {
                iterators.Remove(iterator);
            }
        }

        public override nint NewDevice()
        {
            lock (sync)
            {
                devices[++lastHandle] = new Xx7Device();
                return lastHandle;
            }
        }

        public override bool ConnectDevice(nint device, string name)
        {
            int index;
            var addresses = Addresses();
            if (!int.TryParse(name.Substring(name.LastIndexOf('-') + 1), out index) || index >= addresses.Length)
            {
                return false;
            }
            lock (sync)
            {
                devices[device].Address = addresses[index];
            }
            return true;
        }

        public override void DeleteDevice(nint device)
        {
            lock (sync)
            {
                devices.Remove(device);
            }
        }

        public override nint GetDeviceHandle(nint device)
        {
            return device;
        }

        public override bool GetDeviceDescriptor(nint device, ref UsbDeviceDescriptor descriptor)
        {
            // These are fixed values, where the library reads the descriptor from the attached
            // device. 18 and 1 are the USB length and type of a device descriptor.
            descriptor.bLength = 18;
            descriptor.bDescriptorType = 1;
            descriptor.bMaxPacketSize0 = 64;
            descriptor.iSerialNumber = 3;
            descriptor.bNumConfigurations = 1;
            return true;
        }

        public override bool GetStringDescriptor(nint device, int index, short langID, ref StringDescriptor stringDesc)
        {
            // An empty string: StringDescriptor.ToString reads bLength - 2 bytes past its own two.
            stringDesc.bLength = 2;
            stringDesc.bDescriptorType = 3;
            return true;
        }

        public override bool SelectSimpleConfiguration(nint device, int configNum, int interfaceNum, int alternate)
        {
            return true;
        }

        public override bool CancelIo(nint device)
        {
            return true;
        }

        public override bool BulkWrite(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, nint ovl)
        {
            var telegram = new byte[cb];
            Marshal.Copy(buffer, telegram, 0, (int)cb);
            lock (sync)
            {
                var dev = devices[device];
                if (dev.Response != null)
                {
                    // The host acknowledged a response packet (DK OK): the next one follows.
                    if (dev.Response.Count > 0) dev.ToHost.Enqueue(Frame(dev.Response.Dequeue()));
                    else dev.Response = null;
                    return true;
                }
                dev.Request.Write(telegram, 8 + 5, telegram.Length - 8 - 5);
                dev.ToHost.Enqueue(Frame(DkOk));
                if (telegram[8 + 4] == 0)
                {
                    dev.Response = DkPackets(Forward(dev.Address, dev.Request.ToArray()));
                    dev.Request.SetLength(0);
                    dev.ToHost.Enqueue(Frame(dev.Response.Dequeue()));
                }
            }
            return true;
        }

        public override bool BulkWrite(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref Overlapped ovl)
        {
            BulkWrite(device, iIndex, endpoint, flags, buffer, cb, 0);
            ovl.Complete(cb);
            return true;
        }

        public override bool BulkRead(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref uint cbRet, nint ovl)
        {
            // Nothing to read would block forever on a device; here the read fails.
            return Read(device, buffer, cb, ref cbRet);
        }

        public override bool BulkRead(nint device, uint iIndex, uint endpoint, uint flags, nint buffer, uint cb, ref uint cbRet, ref Overlapped ovl)
        {
            // With nothing to read the transfer stays pending: the caller's wait times out.
            if (Read(device, buffer, cb, ref cbRet))
            {
                ovl.Complete(cbRet);
            }
            return true;
        }

        /// <summary>Hands the host at most the rest of the current telegram.</summary>
        private bool Read(nint device, nint buffer, uint cb, ref uint cbRet)
        {
            lock (sync)
            {
                var dev = devices[device];
                if (dev.Current == null)
                {
                    if (dev.ToHost.Count == 0) return false;
                    dev.Current = dev.ToHost.Dequeue();
                    dev.Offset = 0;
                }
                var count = Math.Min((int)cb, dev.Current.Length - dev.Offset);
                Marshal.Copy(dev.Current, dev.Offset, buffer, count);
                dev.Offset += count;
                if (dev.Offset == dev.Current.Length) dev.Current = null;
                cbRet = (uint)count;
                return true;
            }
        }

        private static byte[] Forward(string address, byte[] request)
        {
            var separator = address.LastIndexOf(':');
            using (var client = new TcpClient(address.Substring(0, separator), int.Parse(address.Substring(separator + 1))))
            using (var stream = client.GetStream())
            using (var reply = new MemoryStream())
            {
                stream.Write(request, 0, request.Length);
                stream.CopyTo(reply);
                return reply.ToArray();
            }
        }

        private static Queue<byte[]> DkPackets(byte[] data)
        {
            var packets = new Queue<byte[]>();
            var offset = 0;
            do
            {
                var size = Math.Min(MaxDataPacket, data.Length - offset);
                var packet = new byte[] { 0x00, 0x0c, 0x7f, 0x7f, (byte)(offset + size < data.Length ? 1 : 0) }
                    .Concat(data.Skip(offset).Take(size)).ToArray();
                packets.Enqueue(packet);
                offset += size;
            } while (offset < data.Length);
            return packets;
        }

        private static byte[] Frame(byte[] payload)
        {
            var telegram = new byte[payload.Length + 8];
            telegram[0] = (byte)(payload.Length >> 24);
            telegram[1] = (byte)(payload.Length >> 16);
            telegram[2] = (byte)(payload.Length >> 8);
            telegram[3] = (byte)payload.Length;
            telegram[5] = payload.Aggregate((byte)0, (crc, b) => (byte)(crc ^ b));
            payload.CopyTo(telegram, 8);
            return telegram;
        }
    }
}
