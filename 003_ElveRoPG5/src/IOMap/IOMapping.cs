/*
 * Holds the settings of one I/O mapping entry as plain get/set properties with no checks between
 * them. These settings are the slot path, the module name and ID, the range, the direction, the
 * media type, the media count and an update interval. Each entry pairs a media address and a name
 * on the master side with an address and a name on the slave side.
 */
using System;
using ElveRo.PG5.SymbolDefinitionBuilder;


namespace ElveRo.PG5.IOMap
{
    public class IOMapping
    {
        /// <summary>
        /// These are public instance fields, not constants, so any caller can change them on one
        /// instance.
        /// </summary>
        public string sSLOTPATH_DATATRANSFER = "DATA_TRANSFER";
        /// <summary>
        /// The value -1 marks a master media address that has not been set; the constructor assigns
        /// it, while the slave address starts at 0.
        /// </summary>
        public int iMEDIA_ADDRESS_NOTDEFINED = -1;

        string m_sSlotPath;
        string m_sModuleName;
        string m_sModuleID;
        int m_iRange;
        bool m_bIsInput;

        /// <summary>
        /// The update interval is 0 until it is set, and no unit or range is enforced here.
        /// </summary>
        int m_iUpdateInterval = 0;

        // PG5 master side
        SymbolType m_mediaType;
        ushort m_usNumberOfMedia;
        int m_iMediaAddressMaster;
        string m_sMediaNameMaster;

        // PCD slave side
        int m_iMediaAddressSlave;
        string m_sMediaNameSlave;

        /// <summary>
        /// Constructor
        /// </summary>
        public IOMapping()
        {
            // The master address starts as "not defined", so code reading MediaAddressMaster can
            // tell an unset address apart from address 0.
            m_iMediaAddressMaster = iMEDIA_ADDRESS_NOTDEFINED;
        }


        #region Properties

        public string SlotPath
        {
            get { return m_sSlotPath; }
            set { m_sSlotPath = value; }
        }

        public string ModuleName
        {
            get { return m_sModuleName; }
            set { m_sModuleName = value; }
        }

        public string ModuleID
        {
            get { return m_sModuleID; }
            set { m_sModuleID = value; }
        }

        public int Range
        {
            get { return m_iRange; }
            set { m_iRange = value; }
        }

        public bool IsInput
        {
            get { return m_bIsInput; }
            set { m_bIsInput = value; }
        }

        public SymbolType MediaType
        {
            get { return m_mediaType; }
            set { m_mediaType = value; }
        }

        public ushort NumberOfMedia
        {
            get { return m_usNumberOfMedia; }
            set { m_usNumberOfMedia = value; }
        }

        public int MediaAddressMaster
        {
            get { return m_iMediaAddressMaster; }
            set { m_iMediaAddressMaster = value; }
        }

        public string MediaNameMaster
        {
            get { return m_sMediaNameMaster; }
            set { m_sMediaNameMaster = value; }
        }

        public int MediaAddressSlave
        {
            get { return m_iMediaAddressSlave; }
            set { m_iMediaAddressSlave = value; }
        }

        public string MediaNameSlave
        {
            get { return m_sMediaNameSlave; }
            set { m_sMediaNameSlave = value; }
        }
		
        public int UpdateInterval
        {
            get { return m_iUpdateInterval; }
            set { m_iUpdateInterval = value; }
        }

        #endregion
    }
}
