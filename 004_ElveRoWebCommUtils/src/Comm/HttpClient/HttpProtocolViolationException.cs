using System.Net;

namespace ElveRo.WebCommUtils.Comm.HttpClient {
   /// <summary>
   /// The status line was received but the rest of the response broke the protocol;
   /// Response still gives the status and the body received so far.
   /// </summary>
   public class HttpProtocolViolationException : ProtocolViolationException {
      public IHttpResponse Response { get; private set; }

      public HttpProtocolViolationException(string msg, IHttpResponse response) : base(msg) {
         Response = response;
      }
   }
}
