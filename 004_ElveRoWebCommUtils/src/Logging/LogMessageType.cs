using System;

namespace ElveRo.WebCommUtils.Logging {
   /// <summary>
   /// Categories of Log Messages sent from Libraries to the Application.<para/>
   /// See description for details on when which message type is logged and how to handle it.
   /// </summary>
   [Flags]
   public enum LogMessageType {
      /// <summary>
      /// Error message. <para/>
      /// - The Library was NOT able to continue execution <para/>
      /// - The User has to be involved <para/>
      /// - The Application might want to restart the action.
      /// </summary>
      Error = 8,
      /// <summary>
      /// Warning message. <para/>
      /// - The Library was able to continue execution <para/>
      /// - Data or Result might be affected in most cases<para/>
      /// - The User doesn't have to be involved <para/>
      /// </summary>
      Warning = 0x10,
      /// <summary>
      /// Info message. <para/>
      /// - Normal execution and normal results <para/>
      /// - Only Verbose Applications should do something. Read this as a debug message.<para/>
      /// </summary>
      Info = 0x20,
      /// <summary>
      /// Detailed InfoMessage <para/>
      /// - extended debug output, maybe not necessary to an end user<para/>
      /// - Only Verbose Applications should do something
      /// </summary>
      Debug = 0x40,
      /// <summary>
      /// All Messages that express or capture a communication with some other "Actor".
      /// </summary>
      Telegram = 0x400,
      /// <summary>
      /// Network and Protocol level Communication.
      /// </summary>
      Comm = 0x800,
      /// <summary>
      /// Requests and responses exchanged with a device.
      /// </summary>
      MtReqResp = 0x1000,
      /// <summary>
      /// All Messages that contain information on the time needed to execute some action
      /// </summary>
      Timing = 0x8000,
      /// <summary>
      /// Message that give insight to the internal operation of the progam.
      /// </summary>
      Trace = 0x20000
   }
}
