using System;
using System.Runtime.InteropServices;
using System.Text;


namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.Helpers
{
    /// <summary>
    /// Declarations for SBlkDnld52.dll. With no CharSet given, string arguments are marshalled as
    /// ANSI.
    /// </summary>
    class SBlkDnld52wr
    {
        public enum BLOCKFLAGS
        {
            BLOCK_CONTAINER = 0,
            RIO_CONTAINER = 1,
        }

        /// <summary>
        /// One bit per option, so options combine with OR, e.g. DNLD_PROGRAM | DNLD_DFILES =
        /// 0x0003.
        /// </summary>
        public enum DOWNLOADOPTIONS
        {
            DNLD_PROGRAM = 0x0001,
            DNLD_DFILES = 0x0002,
            DNLD_FINITDATA = 0x0004,
            DNLD_BINRUN = 0x0008,
            DNLD_AINRUN = 0x0010,
            DNLD_DONTCLEAROUTPUTS = 0x0020,
            DNLD_CLEARMEDIA = 0x0040,
            DNLD_BACKUPTOFLASH = 0x0080,
            DNLD_AUTOSTART = 0x0100,
            DNLD_AUTOCLOSE = 0x0200,
            DNLD_SILENT = 0x0400
        };

        /// <summary>
        /// Based on uint so combined flags can be cast straight to the UInt32 dwFlags argument,
        /// e.g. DNLD_BK_CHECK_PCDTYPE | DNLD_BK_EXCLUDE_PROGRAM = 0x0021.
        /// </summary>
        public enum BACKUPOPTIONS : uint
        {
            DNLD_BK_CHECK_PCDTYPE = 0x0001,		// ON: Check PCDTYPE fields of .PCD against connected device
            DNLD_BK_CHECK_PCDSN = 0x0002,
            DNLD_BK_EXCLUDE_SBUSHDR = 0x0004,	// ON: Exclude SBUS Header block
            DNLD_BK_EXCLUDE_EXTHDR = 0x0008,	// ON: Exclude External Header block
            DNLD_BK_INCLUDE_CLEARMEDIA = 0x0010,	// ON: Include CLEAR MEDIA command
            DNLD_BK_EXCLUDE_PROGRAM = 0x0020,	// ON: Exclude program

        };

        /// <summary>
        /// The integer results of the native calls are checked against these codes, with DNLD_OK
        /// (0) as success.
        /// </summary>
        public const int
           DNLD_OK = 0,
           DNLD_E_INV_FILENAME = 100, // Invalid filename
           DNLD_E_FILES_MISSING = 101, // Files missing or invalid filename
           DNLD_E_VALIDATION = 102, // Validation error e.g. PCD file invalid
           DNLD_E_DELETE = 103, // Error deleting temporary files
           DNLD_E_COMMAND = 104, // Error creating command e.g. XDB_WR_BLOCK
           DNLD_E_INIT_DATA = 105, // Data missing or invalid
           DNLD_E_RUN = 106, // Error during run
           DNLD_E_HALT = 107, // Error haltting CPU
           DNLD_E_CONVERT = 108, // Error during conversion (generic error)
           DNLD_E_MEMORYCHK = 109, // Error during memory check i.e. memory too small
           DNLD_E_PATCH = 110, // Error during patching
           DNLD_E_CONFIG_DATA = 111, // Invalid configuration data
           DNLD_E_OUTPUTFILE = 112, // Error creating output file

           DNLD_E_CONVERT1 = 113,
           DNLD_E_CONVERT2 = 114,
           DNLD_E_CONVERT3 = 115,
           DNLD_E_CONVERT4 = 116,
           DNLD_E_CONVERT5 = 117,
           DNLD_E_CONVERT6 = 118,
           DNLD_E_CONVERT7 = 119,
           DNLD_E_CONVERT8 = 120,
           DNLD_E_CONVERT9 = 121,
           DNLD_E_CONVERT10 = 122,
           DNLD_E_CONVERT11 = 123,
           DNLD_E_CONVERT12 = 124,
           DNLD_E_CONVERT13 = 125,
           DNLD_E_CONVERT14 = 126,
           DNLD_E_CONVERT15 = 127,
           DNLD_E_CONVERT16 = 128,
           DNLD_E_CONVERT17 = 129,
           DNLD_E_CONVERT18 = 130,
           DNLD_E_CONVERT19 = 131,
           DNLD_E_CONVERT20 = 132,
           DNLD_E_CONVERT21 = 133;
        [DllImport("SBlkDnld52.dll", SetLastError = false)]
        public static extern int PcdCreateBackupBlockFile(

            string pszProjectPath,
            string pszDestPath,
            UInt32 dwFlags
            );

        /// <summary>
        /// The StringBuilder must be created with a capacity of at least testBufferSize, because
        /// the native side writes the message into it.
        /// </summary>
        [DllImport("SBlkDnld52.dll")]
        public static extern int PcdDnldGetErrorMessage(int errorCode, [MarshalAs(UnmanagedType.LPStr)]StringBuilder textBuffer, int testBufferSize);

        /// <summary>
        /// ctime is passed by reference, so the native call can change the caller's value.
        /// </summary>
        [DllImport("SBlkDnld52.dll", SetLastError = false)]
        public static extern int PcdPatchDownloadDateTime(string pszFilePath, ref Int64 ctime);

        [DllImport("SBlkDnld52.dll", SetLastError = false)]
        public static extern int PcdCreateBlockFile(string pszPcdPath, string pszSpcdPath, UInt32 dwFlags);
    }
}
