// Stand-in for the Windows USB driver check of EasyUpdate (registry / SetupAPI): the vendor driver does not exist on
// these machines. The driver counts as installed when the USB device stand-in (LanverexUsbWrapper) is in use, that
// is when the environment variable PCD_USB_STANDIN is set.
namespace EasyUpdate
{
    using System;
    using ElveRo.WebCommUtils.Comm.UsbDriver;

    public static class UsbId
    {
        public static bool CheckLanverex(bool xx7)
        {
            return Environment.GetEnvironmentVariable(LanverexUsbWrapper.EnvironmentVariable) != null;
        }
    }
}
