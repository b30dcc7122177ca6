/*
 * Holds shared constants for the message window: four column widths, the matching column header
 * labels, a default view name and a help topic key. It also holds one static TraceSwitch whose
 * configured level decides which trace output is written.
 */
namespace ElveRo.PG5.MessageWindow
{
    using System.Diagnostics;

    public sealed class MW_Global
    {
        // size of columns.
        public const int iWIDTH_IMPORTANCE = 20;
        public const int iWIDTH_ERRORID = 80;
        public const int iWIDTH_ITEM = 150;
        public const int iWIDTH_MESSAGE = 600;

        // strings for message entry labels
        public const string sMSG_IMPORTANCE = "!";
        public const string sMSG_ERRORID = "Code";
        public const string sMSG_ITEM = "Item";
        public const string sMSG_MESSAGE = "Message";

        public const string sDEFAULTVIEW_NAME = "Default_view";

        public const string sHELPTOPIC = "TPC_MessageWindow";

        /// <summary>
        /// The switch is created once, when the class is first used, and any code can check its
        /// level.
        /// </summary>
        public static TraceSwitch MessageWindowSwitch = new TraceSwitch("MessageWindowSwitch", "Message window trace switch");

    }

}
