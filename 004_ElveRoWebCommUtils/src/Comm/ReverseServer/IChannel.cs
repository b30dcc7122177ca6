using System;
using System.Collections.Specialized;
using System.IO;
using ElveRo.WebCommUtils.Logging;

namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   /// <summary>
   /// A connection that a remote controller opened to this server. It is usable only in the Ready
   /// state.
   /// </summary>
   public interface IChannel : ILoggable {
      /// <summary>
      /// Sets and gets the Callback that gets executed whenever the State is changed.
      /// </summary>
      event ChannelStateChangedHandler StateChanged;

      /// <summary>
      /// Gets the ID of this Channel.
      /// </summary>
      int ID { get; }

      /// <summary>
      /// gets the current State of the Channel
      /// </summary>
      ChannelState State { get; }

      /// <summary>
      /// Gets the Error Message (if any) that lead to the Error state
      /// </summary>
      string ErrorMessage { get; }

      /// <summary>
      /// The key-value pairs from the connection establishing string (free for usage)
      /// </summary>
      NameValueCollection Properties { get; }

      /// <summary>
      /// the time this channel connected to the server. do not use until state is ready.
      /// </summary>
      DateTime ConnectTime { get; }

      /// <summary>
      /// returns the ChannelSettings that are currently active with this channel.
      /// </summary>
      ChannelSettings CurrentSettings { get; }
      
      /// <summary>
      /// shows if the channel took the ChannelSettingsString.
      /// </summary>
      bool HasChannelProvidedSettings { get; }
      /// <summary>
      /// Gets the ChannelSettings that the channel provided with the connection establishing string.
      /// <para/>
      /// Returns null if HasChannelProvidedSettings is false
      /// </summary>
      ChannelSettings ChannelProvidedSettings { get; }

      /// <summary>
      /// checks of the socket is still connected
      /// </summary>
      bool IsAlive { get; }

      // METHODS
      /// <summary>
      /// Applies the given Settings to this Channel.
      /// </summary>
      /// <param name="settings">The Settings to apply.</param>
      void ApplySettings(ChannelSettings settings);

      /// <summary>
      /// Gets the Stream from the underlying Socket Connection.
      /// </summary>
      /// <returns>Stream of Channel.</returns>
      Stream GetStream();

      /// <summary>
      /// Closes the Channel. 
      /// </summary>
      void Close();
   }



   /// <summary>
   /// All possible States of a Channel.
   /// </summary>
   public enum ChannelState {
      /// <summary>
      /// Channel is establishing the Connection (receiving Connection String) 
      /// </summary>
      Initializing,
      /// <summary>
      /// Channel is ready for use.
      /// </summary>
      Ready,
      /// <summary>
      /// An Error occured. Check ErrorMessage. Now busy closing connection.
      /// </summary>
      Error,
      /// <summary>
      /// Channel is closed and is not usable any more.
      /// </summary>
      Closed
   }

   /// <summary>
   /// delegate for the StateChanged event of IChannel
   /// </summary>
   /// <param name="sender">The Channel that has changed.</param>
   /// <param name="args">NState of the Connection.</param>
   public delegate void ChannelStateChangedHandler(IChannel sender, ChannelState args);
}
