namespace ElveRo.WebCommUtils.Logging {
   /// <summary>
   /// An object that can report its Log Messages to an Application defined LogHandler.
   /// </summary>
   public interface ILoggable {
      /// <summary>
      /// Sets the LogHandler that receives the Log Messages.
      /// </summary>
      void SetLogHandler(LogHandler logHandler);
   }
}
