namespace Tests.Usb
{
    using System;
    using System.IO;
    using PcdStandIn;
    using Tests.EasyUpdate;
    using Xunit;
    using ErrorCodes = global::EasyUpdate.Program.ErrorCodes;

    /// <summary>
    /// EasyUpdate.exe package -a -usb, run as the program, over the USB device stand-in (LanverexUsbWrapper) that
    /// carries the requests to the controller stand-in.
    /// </summary>
    public class UsbInstallTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly PcdServer pcd;

        public UsbInstallTests()
        {
            pcd = new PcdServer(Path.Combine(dir, "pcd"));
            pcd.Start(0);
        }

        public void Dispose()
        {
            pcd.Stop();
            Directory.Delete(dir, true);
        }

        private ErrorCodes InstallOverUsb(string usbDevices)
        {
            var package = Packages.Write(Path.Combine(dir, "p.saiaupd"));
            return ProgramTests.Run("\"" + package + "\" -a -usb", usbDevices);
        }

        [Fact]
        public void InstallsThroughTheOneUsbDevice()
        {
            Assert.Equal(ErrorCodes.Ok, InstallOverUsb("127.0.0.1:" + pcd.Port));
            Assert.Equal(Packages.Program, File.ReadAllBytes(Packages.Uploaded(Path.Combine(dir, "pcd"))));
        }

        [Fact]
        public void NoDeviceIsNoUsbDev()
        {
            Assert.Equal(ErrorCodes.NoUsbDev, InstallOverUsb("none"));
        }

        [Fact]
        public void TwoDevicesAreTooManyUsbDev()
        {
            // The same endpoint listed twice still counts as two devices, which the test expects
            // the program to refuse.
            Assert.Equal(ErrorCodes.TooManyUsbDev, InstallOverUsb("127.0.0.1:" + pcd.Port + ",127.0.0.1:" + pcd.Port));
        }
    }
}
