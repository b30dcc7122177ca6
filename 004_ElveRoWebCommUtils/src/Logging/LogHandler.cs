namespace ElveRo.WebCommUtils.Logging {
   /// <summary>
   /// A LogHandler are Functions that are used in an Application to LOG Events.
   /// The Application defines the Behavior.
   /// </summary>
   /// <param name="type">The category of the Message.</param>
   /// <param name="fmtMsg">a Message, which can contain format specifiers.</param>
   /// <param name="objects">0 or more fields for the format specifiers.</param>
   public delegate void LogHandler(LogMessageType type, string fmtMsg, params object[] objects);
}
