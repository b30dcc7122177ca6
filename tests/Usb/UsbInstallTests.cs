namespace Tests.Usb
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using ElveRo.WebCommUtils.Comm.UsbDriver;
    using Ionic.Zip;
    using PcdStandIn;
    using Xunit;
    using ErrorCodes = global::EasyUpdate.Program.ErrorCodes;

    /// <summary>
    /// EasyUpdate.exe package -a -usb, run as the program, over the USB device stand-in (LanverexUsbWrapper) that
    /// carries the requests to the controller stand-in.
    /// </summary>
    public class UsbInstallTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly byte[] program = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        private readonly PcdServer pcd;

        public UsbInstallTests()
        {
            pcd = new PcdServer(Path.Combine(dir, "pcd"));
            pcd.Start(0);
            using (var zip = new ZipFile())
            {
                zip.AddEntry("EasyUpdate.ini", "[EasyUpdate]\r\nPort=USB\r\nDestination=/M1:/PCD_BACKUP\r\n");
                zip.AddEntry("prog.sprg", program);
                zip.Save(Path.Combine(dir, "package.zip"));
            }
        }

        public void Dispose()
        {
            pcd.Stop();
            Directory.Delete(dir, true);
        }

        private ErrorCodes InstallOverUsb(string usbDevices)
        {
            var start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EasyUpdate.exe") + "\" \"" + Path.Combine(dir, "package.zip") + "\" -a -usb")
            {
                UseShellExecute = false
            };
            start.EnvironmentVariables[LanverexUsbWrapper.EnvironmentVariable] = usbDevices;
            using (var process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(120000), "EasyUpdate did not end");
                return (ErrorCodes)process.ExitCode;
            }
        }

        [Fact]
        public void InstallsThroughTheOneUsbDevice()
        {
            Assert.Equal(ErrorCodes.Ok, InstallOverUsb("127.0.0.1:" + pcd.Port));
            Assert.Equal(program, File.ReadAllBytes(Path.Combine(dir, "pcd", "M1", "PCD_BACKUP", "prog.sprg")));
        }

        [Fact]
        public void NoDeviceIsNoUsbDev()
        {
            Assert.Equal(ErrorCodes.NoUsbDev, InstallOverUsb("none"));
        }

        [Fact]
        public void TwoDevicesAreTooManyUsbDev()
        {
            Assert.Equal(ErrorCodes.TooManyUsbDev, InstallOverUsb("127.0.0.1:" + pcd.Port + ",127.0.0.1:" + pcd.Port));
        }
    }
}
