using System;

namespace ElveRo.WebCommUtils.Comm.HttpClient {
   /// <summary>
   /// Raised by a request that was cancelled with IHttpRequest.Cancel.
   /// </summary>
   public class RequestCanceledException : OperationCanceledException {
      public RequestCanceledException() : base("The request was canceled.") {
      }
   }
}
