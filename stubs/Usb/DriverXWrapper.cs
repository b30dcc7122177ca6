// Stand-in for the DriverX vendor USB library: it is not on these machines. It reports that the library cannot be
// initialised and finds no device, so the one USB device of LanverexUsbWrapper is not counted twice.
namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    public class DriverXWrapper : NativeWrapperStandIn
    {
        public override bool InitializeLibrary(uint key0, uint key1, nint reserved)
        {
            return false;
        }

        public override nint NewDeviceIterator(string fileterName)
        {
            return 0;
        }
    }
}
