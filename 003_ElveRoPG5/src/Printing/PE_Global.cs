using System.Diagnostics;

namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// Constants used in the Print Engine components !
    /// </summary>
    public sealed class PE_Global
    {
        public const string sINIFILE_EXTENSION = ".saiaprint";

        public static string CommonIniFileName {
            get {
                // Gives "Common.saiaprint", the file for settings shared by all documents.
                return (sCOMMON_INIFILE + sINIFILE_EXTENSION);
            }
        }
        /// <summary>
        /// Trace output of the print engine is switched by the "PrintEngineSwitch" entry of the
        /// application configuration.
        /// </summary>
        public static TraceSwitch PrintEngineSwitch = new TraceSwitch("PrintEngineSwitch", "Print engine trace switch");
            
        private const string sCOMMON_INIFILE = "Common";
        
		//these constants define the location of the print preview form
		public const int iPrintPreviewX = 20;
		public const int iPrintPreviewY = 20;
		public const int iPrintPreviewWidth = 600;
		public const int iPrintPreviewHeight = 500;


        public const string sHELPTOPIC_PAGE = "TPC_PrintSettingsPage";
        public const string sHELPTOPIC_HEADERFOOTER = "TPC_PrintSettingsHeaderFooter";

    }
}
