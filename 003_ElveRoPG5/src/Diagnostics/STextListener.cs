/*
 * Two trace listeners that write to a text file and put a prefix before every message.
 * STextListener uses the current time in dd/MM/yy HH:mm:ss form, and SExTextListener uses whatever
 * StackInfo.GetPreambleMessage returns.
 */
using System;
using System.IO;
using System.Diagnostics;


namespace ElveRo.PG5.Diagnostics
{
    #region STextListener
    public class STextListener : TextWriterTraceListener
    {
        public STextListener(string sFileName):base(sFileName)
        {
            // The writer is replaced by one opened in append mode, so an existing log file keeps
            // its earlier content.
            this.Writer = new StreamWriter(sFileName, true);
            // base.Write is called directly so the start marker gets one timestamp, not a second
            // one from the override below.
            base.Write("\n" + DateTime.Now.ToString("dd/MM/yy HH:mm:ss")+" : Starting...\n");
        }
       
        public override void Write(string sMessage) { base.Write(DateTime.Now.ToString("dd/MM/yy HH:mm:ss") + " : " + sMessage); }
        public override void WriteLine(string sMessage) { base.WriteLine(DateTime.Now.ToString("dd/MM/yy HH:mm:ss") + " : " + sMessage); }
    }
    #endregion

    #region SExTextListener
    public class SExTextListener : TextWriterTraceListener
    {
        public SExTextListener(string sFileName):base(sFileName){}
        public override void Write(String sMessage) { base.Write(StackInfo.GetPreambleMessage() + sMessage); }
        public override void WriteLine(String sMessage) { base.WriteLine(StackInfo.GetPreambleMessage() + sMessage); }
    }
    #endregion
}
