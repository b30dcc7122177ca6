/*
 * Reads the first 128 bytes of a firmware file and extracts two printable-ASCII strings from them:
 * a family at offset 16 and a device type at offset 52. CheckDeviceType matches against the stored
 * device type, so it can return true only after ReadHeader has succeeded.
 */
using System.Linq;
using System.Text;
using System.IO;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.Helpers
{
    class FirmwareFileChecker
    {
        private const int HEADER_LEN = 128;
        private const int FAMILY_POS = 16;
        private const int DEVTYPE_POS = 52;

        private string _deviceType;
        private string _family;

        public FirmwareFileChecker()
        {

        }

        /// <summary>
        /// Collects the run of bytes in the range 32..127 that starts at pos, and returns it at the
        /// first byte outside that range; a run that starts with such a byte gives an empty string,
        /// not null.
        /// </summary>
        private string GetString(byte[] buffer, int pos)
        {

            var bLen = buffer.Length;

            if (pos > bLen)
                return null;

            StringBuilder sb = new StringBuilder();

            for (var p = pos; p < bLen; p++)
            {
                if (buffer[p] >= 32 && buffer[p] <= 127)
                {
                    sb.Append((char)buffer[p]);
                }
                else
                {
                    return sb.ToString();
                }
            }

            // A run that reaches the end of the buffer without a terminating byte counts as
            // invalid.
            return null;
        }

        public bool ReadHeader(string filename)
        {
            if (!File.Exists(filename))
                return false;

            if (new FileInfo(filename).Length < HEADER_LEN)
                return false;

            byte[] buffer = new byte[HEADER_LEN];

            FileStream fin = null;
            try
            {

                fin = new FileStream(filename, FileMode.Open, FileAccess.Read);
                fin.Read(buffer, 0, HEADER_LEN);
            }
            finally
            {
                if (fin != null)
                    fin.Dispose();
            }

            _family = GetString(buffer, FAMILY_POS);

            if (_family == null)
                return false;

            _deviceType = GetString(buffer, DEVTYPE_POS);

            if (_deviceType == null)
                return false;

            return true;
        }

        /// <summary>
        /// Matches devType against the stored pattern: 'x' matches any one character, '*' accepts
        /// the rest, and a '.' in devType is skipped. For pattern "PCD3x" and devType "PCD3.M", the
        /// four letters match, the '.' is skipped and 'x' takes 'M', so the result is true.
        /// </summary>
        public bool CheckDeviceType(string devType)
        {
            if (_deviceType == null)
                return false;

            var j = 0;

            for (var i = 0; i < _deviceType.Length && j < devType.Length; i++)
            {
                if (_deviceType[i] == '*')
                    return true;

                if (devType[j] == '.')
                    j++;

                if (j >= devType.Length || (_deviceType[i] != devType[j++] && _deviceType[i] != 'x'))
                {
                    return false;
                }
            }

            return j >= devType.Length;
        }
    }
}
