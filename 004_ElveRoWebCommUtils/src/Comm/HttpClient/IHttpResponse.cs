using System;
using System.IO;
using System.Net;

namespace ElveRo.WebCommUtils.Comm.HttpClient {
   /// <summary>
   /// Client-side representation of an HTTP-Response. 
   /// Use it to parse a web servers answer back to a Request.
   /// </summary>
   public interface IHttpResponse {

      /// <summary>
      /// event that gets triggered whenever the state of the response changes.
      /// </summary>
      event ResponseStateChangedHandler StateChanged;

      /// <summary>
      /// state of the Response from start to end.
      /// </summary>
      ResponseState State { get; }

      /// <summary>
      /// the first occurred error in the process of receiving the response.
      /// </summary>
      Exception Error { get; }


      /// <summary>
      /// HTTP Version of the response message
      /// </summary>
      Version Version { get; }
      /// <summary>
      /// status code of the response
      /// </summary>
      string StatusCode { get; }
      /// <summary>
      /// human-readable reason string that describes the status code
      /// </summary>
      string Reason { get; }

      /// <summary>
      /// shows if the server wants to keep the socket open after transmission.
      /// </summary>
      bool KeepAlive { get; }

      /// <summary>
      /// the headers of the response message
      /// </summary>
      WebHeaderCollection Headers { get; }
      /// <summary>
      /// the footers of the response message
      /// </summary>
      WebHeaderCollection Footers { get; }
      /// <summary>
      /// reads the body of the received response.
      /// </summary>
      Stream GetNewBodyStream();


      /// <summary>
      /// set when the response should also accept StatusLine-only messages.
      /// </summary>
      bool AllowStatusLineOnlyResponse { get; set; }

      /// <summary>
      /// set when the response is preparing to receive a response to a Head-Request.
      /// </summary>
      bool IsResponseToHeadRequest { get; set; }


      /// <summary>
      /// the method to feed received data into the response. works with partially received messages.
      /// <para/>
      /// will discard all further data after termination (received / error).
      /// </summary>
      /// <param name="data">an array containing new received bytes</param>
      /// <param name="length">the amount of bytes that should be processed from the passed buffer</param>
      void ProcessData(byte[] data, int length);
      /// <summary>
      /// must be called whenever there will be no more data will == no more Connection before completion
      /// </summary>
      /// <param name="why">description of nature why no more data might come. will be stored as the Error</param>
      /// <param name="cause">an optional exception that stands to why </param>
      void HandleEndOfData(string why, Exception cause = null);
   } // IHttpResponse


   ///<summary>
   /// state of a Request
   /// </summary>
   public enum RequestState {
       ///<summary>
       /// nothing happening on Request side
       /// </summary>
      NotInitiated,
      ///<summary>
      /// request line is being sent
      /// </summary>
      SendingRequestLine,
      ///<summary>
      /// header is being sent
      /// </summary>
      SendingRequestHeader,
      ///<summary>
      /// body is being sent
      /// </summary>
      SendingBody,

      /// <summary>
      /// receiving the response status line and header
      /// </summary>
      ReceivingResponse,
      ///<summary>
      /// process is complete and successful
      /// </summary>
      Done, 
      /// <summary>
      /// an error occurred somewhere during the process
      /// </summary>
      Error
   }

   ///<summary>
   /// state of a response
   /// </summary>
   public enum ResponseState {
      ///<summary> first line is beeing received </summary>
      ReceivingStatusLine,
      /// <summary>
      /// status line has been received
      /// </summary>
      ReceivedStatusLine,
      /// <summary>
      /// response header is being received
      /// </summary>
      ReceivingHeader,
      /// <summary>
      /// response body is being received
      /// </summary>
      ReceivingBody,
      /// <summary>
      /// response footer is being received
      /// </summary>
      ReceivingFooter,
      ///<summary>
      /// process is complete and successful
      /// </summary>
      Done,
      ///<summary>
      /// an error occurred somewhere during the process
      /// </summary>
      Error
   }



   /// <summary>
   /// delegate for the StateChanged event of IHttpResponse
   /// </summary>
   public delegate void ResponseStateChangedHandler(IHttpResponse sender, ResponseState state);

   /// <summary>
   /// delegate for the StateChanged event of IHttpRequest
   /// </summary>
   public delegate void RequestStateChangedHandler(IHttpRequest sender, RequestState state);

   ///<summary>
   /// delegate for the UploadProgress event of IHttpRequest
   ///</summary>
   public delegate void UploadProgressHandler(IHttpRequest sender, double uploaded);

   /// <summary>
   /// Parser stages of a chunked body: the size line, the chunk data, the line ending the chunk,
   /// then the footer after the last chunk.
   /// </summary>
   internal enum ChunkState {
      SizeLine,
      ChunkData,
      EndOfDataLine,
      Footer
   }
}
