namespace ElveRo.WebCommUtils.Maintenance {
   /// <summary>
   /// Negative values are error codes, and 0 means success.
   /// </summary>
   public enum FtpJsonStatus {
      Success = 0,
      UnknownError = -1,
      CgiSyntaxError = -2,
      MimeParsingError = -3,
      InvalidUserOrGroupId = -4,
      InvalidUserOrGroupAccess = -5,
      InvalidCommand = -6,
      DeviceBusy = -7,
      TooManyFilesOpen = -8,
      AccessDenied = -9,
      CommandInvalidInFolder = -10,
      FileNotFound = -11,
      DeviceNotFound = -12,
      NotEnoughSpace = -13,
      ErrorWhileGettingPWD = -14,
      HttpSyntaxError = -15
   }


   /// <summary>
   /// Progress of a maintenance action.
   /// </summary>
   public enum ActionStatus {
      /// <summary>
      /// not started yet
      /// </summary>
      NotStarted,
      /// <summary>
      /// archiving the files
      /// </summary>
      Compressing,
      /// <summary>
      /// Formatting the device
      /// </summary>
      Formatting,
      /// <summary>
      /// Finished successfully
      /// </summary>
      FinishedOk,
      /// <summary>
      /// Finished with an unexpected Error
      /// </summary>
      FinishedError,
      /// <summary>
      /// not executed to an error elsewhere
      /// </summary>
      NotExecuted,
      /// <summary>
      /// should never be seen
      /// </summary>
      Undefined,
      /// <summary>
      /// Filesystem of the Device is busy.
      /// </summary>
      DeviceBusy
   }
}
