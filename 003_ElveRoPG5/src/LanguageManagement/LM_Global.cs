using System.Diagnostics;
using System.Collections.Generic;


namespace ElveRo.PG5.LanguageManagement
{
    /// <summary>
    /// Constant declarations
    /// </summary>
    public sealed class LM_Global
    {
        /// <summary>
        /// Trace switch of the language manager
        /// </summary>
        public static TraceSwitch LanguageManagerSwitch = new TraceSwitch("LanguageManagerSwitch", "Language manager trace switch");
        
        
        /// <summary>
        /// TextFile: Text displayed at the top of a new language file
        /// </summary>
        public const string sLANGUAGETEXTHEADER = "ElveRo Controls : Language file (do not edit)";
        /// <summary>
        /// TextFile: For all messages
        /// </summary>
        public const string sCATEGORYMESSAGE = "Messages";
        /// <summary>
        /// TextFile: For language list (format : CountryID : LanguageID)
        /// </summary>
        public const string sCATEGORYLANGUAGE = "Languages";
        /// <summary>
        /// TextFile: List of available languages
        /// </summary>
        public const string sKEYLANGUAGESLIST = "LanguageList";
        /// <summary>
        /// TextFile: Name of the dictionnary where all tools content of LanverexLib
        /// </summary>
        public const string sBASISDICTIONARY = "TalbeNor";

        /// <summary>
        /// Extension of a language file
        /// </summary>
        public const string sLANGUAGEFILEEXTENSION = ".saiatext";
        /// <summary>
        /// For all tool tip labels
        /// </summary>
        public const string sTOOLTIP = "TOOLTIP";
        /// <summary>
        /// For all docklabel texts
        /// </summary>
        public const string sDOCKLABEL = "DOCKLABEL";
        /// <summary>
        /// For all context menus
        /// </summary>
        public const string sCONTEXTMENU = "_CM_";
        /// <summary>
        /// For all common buttons
        /// </summary>
        public const string sTOOLBARTEXT = "TOOLBARTEXT";

        /// <summary>
        /// Default language
        /// </summary>
        public const string sDEFAULTLANGUAGE = "en";
    }
}
