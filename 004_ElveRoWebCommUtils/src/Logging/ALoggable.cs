namespace ElveRo.WebCommUtils.Logging {
   /// <summary>
   /// Base of the library's classes that report Log Messages; without a LogHandler nothing is logged.
   /// </summary>
   public abstract class ALoggable : ILoggable {
      private LogHandler logHandler;

      public virtual void SetLogHandler(LogHandler logHandler) {
         this.logHandler = logHandler;
      }

      protected LogHandler GetLogHandler() {
         return logHandler;
      }

      protected virtual void Log(LogMessageType type, string fmtMsg, params object[] objects) {
         LogHandler h = logHandler;
         if (h != null) {
            h(type, fmtMsg, objects);
         }
      }
   }
}
