using System;
using System.Net.Sockets;

namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   /// <summary>
   /// Represents a unique Remote Unit from which more than one connection will be received.
   /// </summary>
   public interface IRemoteUnit {
      /// <summary>
      /// Sets and gets wether to use the ChannelProvidedSettings instead of the ones precription in the ChannelManager
      /// </summary>
      bool UseChannelProvidedSettingsIfAvailable { get; set; }

      /// <summary>
      /// Gets the Matcher defined for this remote unit
      /// </summary>
      IChannelMatcher Matcher { get; } 


      /// <summary>
      /// FirstChannelConnectTime is set when the first Channel was added; 
      /// <para/>
      /// and stays set until all Channels are closed and removed (=> Manager empty for this RemoteUnit)
      /// </summary>
      DateTime? FirstChannelConnectTime { get; }
      /// <summary>
      /// will equal to the most recent Channel Connect Time
      /// </summary>
      DateTime? LastChannelConnectTime { get; }
      /// <summary>
      /// will equal to the most recent Channel Disconnect Time
      /// </summary>
      DateTime? LastChannelDisconnectTime { get; }


      /// <summary>
      /// gets the count of the Channels that are in Ready state but not actually in use for data transfer.
      /// </summary>
      int ReadyChannelCount { get; }

      /// <summary>
      /// gets the count of the Channels in the Unit in any state.
      /// </summary>
      int TotalChannelCount { get; }



      /// <summary>
      /// sets the RemoteUnitSpecific Settings
      /// </summary>
      void SetSpecificSettings(ChannelSettings settings);

      /// <summary>
      /// clears the Unit Specific Settings
      /// </summary>
      void ClearSpecificSettings();


      /// <summary>
      /// adds a new Connection to this RemoteUnit and also manages this Connection until it dies or is closed.
      /// </summary>
      void AddChannel(IChannel channel);

      /// <summary>
      /// gets a Channel that is in Ready State and has been marked exclusively used.
      /// </summary>
      IChannel GetChannelExclusively();
      /// <summary>
      /// unlocks an exclusively used Channel
      /// </summary>
      void ReturnChannel(IChannel channel);



      /// <summary>
      /// closes all Channels in this RemoteUnit
      /// </summary>
      void CloseAll();
   }
}
