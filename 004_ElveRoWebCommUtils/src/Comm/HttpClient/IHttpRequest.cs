using System;
using System.IO;
using System.Net;

namespace ElveRo.WebCommUtils.Comm.HttpClient {
   /// <summary>
   /// Client-side representation of an HTTP-Request. 
   /// Use it to create Requests with all possible http syntax.
   /// </summary>
   public interface IHttpRequest {
      /// <summary>
      /// event that gets triggered whenever the state of the Request changes.
      /// </summary>
      event RequestStateChangedHandler StateChanged;

      ///<summary>
      /// event that gets triggered whenever the amount of bytes, uploaded to the server increases.
      ///</summary>
      event UploadProgressHandler UploadProgress;


      /// <summary>
      /// state of the Request from creation to end
      /// </summary>
      RequestState State { get; }


      /// <summary>
      /// Gets or sets the time-out set for all operations concerning the request. !UNSUPPORTED and only saved.
      /// </summary>
      int Timeout { get; set;  }
      /// <summary>
      /// Gets or sets the time-out for sending the Request. !UNSUPPORTED and only saved.
      /// </summary>
      int SendTimeout { get; set;  }
      /// <summary>
      /// Gets or sets the Time-out for receiving the Response. !UNSUPPORTED and only saved.
      /// </summary>
      int ReceiveTimeout { get; set;  }

      /// <summary>
      /// method to be used in the request line
      /// </summary>
      string Method { get; set; }
      /// <summary>
      /// URL to be used in the request line
      /// </summary>
      string Uri { get; set; }
      /// <summary>
      /// HTTP-Version to be used in the request line
      /// </summary>
      Version Version { get; set; }
      /// <summary>
      /// the headers where the header lines get written into
      /// </summary>
      WebHeaderCollection Headers { get; }
            
      /// <summary>
      /// the stream to write the body to
      /// </summary>
      Stream Body { get; set; }

      /// <summary>
      /// Connection to an HTTP-Server to send this Request to
      /// </summary>
      Stream ServerStream { get; set; }



      /// <summary>
      /// set when the request should finish after the response header has been received.
      /// <para/>
      /// and the response body should be read from the ServerStream.
      /// </summary>
      bool ReturnResultAfterHeaderReceived { get; set;  }
      
      /// <summary>
      /// set when the request should also accept StatusLine-only messages as response.
      /// </summary>
      bool AllowStatusLineOnlyResponse { get; set; }


      /// <summary>
      /// adds the missing headers necessary for processing
      /// <para/>
      /// content-type, content-length and connection keep-alive if needed.
      /// </summary>
      void SanitizeHeaders();

      /// <summary>
      /// Returns the encoded request line, built from Method, Uri and Version.
      /// </summary>
      byte[] GetRequestLineBytes();

      /// <summary>
      /// starts the sending of the Request asnychronous, and waits for the Response
      /// </summary>
      /// <param name="callback">gets executed after the response has been received or the request failed</param>
      /// <param name="state">arbitrary object</param>
      /// <returns>an IAyncResult representing the running asynchronous operation</returns>
      IAsyncResult BeginGetResponse(AsyncCallback callback, object state);
      /// <summary>
      /// Completes a BeginGetResponse call. The IAsyncResult passed in must be the one that
      /// BeginGetResponse returned.
      /// </summary>
      IHttpResponse EndGetResponse(IAsyncResult ar);
      

      /// <summary>
      /// send the request and wait for the response to return
      /// </summary>
      /// <returns>the response from the webserver</returns>
      /// <exception cref="InvalidOperationException">when the Request isn't ready.</exception>
      IHttpResponse GetResponse();



      /// <summary>
      /// cancels the send or receive of the request immediatelly
      /// </summary>
      void Cancel();             
   }
}
