namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   /// <summary>
   /// marks an object that can be flagged as being in use.
   /// </summary>
   internal interface IUsable {
      /// <summary>
      /// Marks an object as exclusively taken, so it is not handed out a second time.
      /// </summary>
      bool IsInUse { get; set; }
   }
}
