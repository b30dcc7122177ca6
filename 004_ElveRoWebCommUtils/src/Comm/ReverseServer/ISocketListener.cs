using System.Net;

namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   /// <summary>
   /// Interface for a Listener that listens on a Socket and gives new Socket Connections away.
   /// </summary>
   public interface ISocketListener {
      /// <summary> Gets or Sets the Local Address to bind the listener to. </summary>
      IPAddress Address { get; set; }

      /// <summary> Gets or Sets the Network Port to bind the listener to. </summary>
      int Port { get; set; }

      /// <summary>
      /// Starts the Socket. 
      /// <para/> calls StartImpl() wrapped into an event.
      /// </summary>
      void Start();

      /// <summary>
      /// Stops the Socket. 
      /// </summary>
      void Stop();
   }
}
