using System.Net.Sockets;

namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   /// <summary>
   /// Factory Object to create Channels from new Connections. 
   /// The Factory is responsible for a working Protocol Validation.
   /// </summary>
   public interface IChannelFactory {
      /// <summary>
      /// Creates a new Channel, Adds it to the Manager and returns the Channel.
      /// </summary>
      IChannel CreateChannel(Socket client);
   }
}
