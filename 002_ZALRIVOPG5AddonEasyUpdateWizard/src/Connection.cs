/*
 * Holds the connection and deployment choices for one device, and checks that an HTTP connection
 * has a host. The `DataMember` properties are serialized; `ServiceKey` carries no such attribute.
 * A new instance starts as USB with host 0.0.0.0.
 */
using ZALRIVO.PG5.Addon.EasyUpdateWizard.Model;
using System.Net;
using System.Runtime.Serialization;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    [DataContract]
    class Connection
    {
        public enum ConnType { USB, HTTP };

        public string ServiceKey { get; set; }

        [DataMember]
        public ConnType ConnectionType { get; set; }
        [DataMember]
        public IPAddress Host { get; set; }
        [DataMember]
        public bool DeleteFiles { get; set; }
        [DataMember]
        public bool DeleteWebPageFolder { get; set; }
        [DataMember]
        public bool DownloadUserDb { get; set; }
        [DataMember]
        public Device.Medias TargetMedia { get; set; }


        public Connection()
        {
            ConnectionType = ConnType.USB;
            Host = new IPAddress(0);
            ServiceKey = null;
        }

        /// <summary>
        /// Throws instead of returning false. A USB connection passes whatever the host is, and an
        /// HTTP connection fails only when the host is 0.0.0.0.
        /// </summary>
        public bool Validate()
        {
            if (ConnectionType == ConnType.HTTP)
                if (Host.Address == 0) throw new DeviceException(DeviceException.ErrorCodes.InvalidHost, new string[] { Host.ToString() }, null);
            return true;
        }
    }
}
