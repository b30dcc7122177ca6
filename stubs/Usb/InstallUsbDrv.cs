// Stand-in for the Windows USB driver installer of EasyUpdate: there is no installer on these machines, so unpacking
// it fails and nothing is installed.
namespace EasyUpdate
{
    public class InstallUsbDrv
    {
        public bool Unpack()
        {
            return false;
        }

        /// <summary>1 = reboot needed, 2 or 3 = not installed, other = installed.</summary>
        public int Install()
        {
            return 2;
        }
    }
}
