using System.Net.Sockets;
using ElveRo.WebCommUtils.Logging;

namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   /// <summary>
   /// Owns all channels grouped into remote units, and applies the default settings to each new
   /// connection.
   /// </summary>
   public interface IChannelManager {
      /// <summary>
      /// Sets and gets the Callback that gets executed whenever the State of a Channel changes.
      /// </summary>
      event ChannelChangedHandler ChannelChanged;

      /// <summary>
      /// Sets the DefaultSettings that gets applied to every new Connection
      /// </summary>
      void SetDefaultSettings(ChannelSettings cs);
      /// <summary>
      /// Gets the DefaultSettings that gets applied to every new Connection
      /// </summary>
      ChannelSettings GetDefaultSettings();


      #region Object Properties

      /// <summary>
      /// Creates the remote unit for a channel that no existing unit matches.
      /// </summary>
      IRemoteUnitFactory RemoteUnitFactory { get; set; }
      IChannelMatcher ChannelValidator { get; set; }

      /// <summary>
      /// Returns all Channels of all RemoteUnits with State Ready
      /// </summary>
      IChannel[] AllReadyChannels { get; }

      #endregion

      #region RemoteUnit Management
      /// <summary>
      /// manually adds a RemoteUnit to the Channel Manager, 
      /// The RemoteUnit will contain 
      ///    - Connections to the Remote Unit 
      ///    - Algorithm of when to close Connections / use specific connections and in which order.
      /// </summary>
      /// <param name="unit">Remote Unit to add</param>
      void AddChannel(IChannel channel);
      /// <summary>
      /// The bool result reports whether the unit was added or removed.
      /// </summary>
      bool AddRemoteUnit(IRemoteUnit unit);
      bool RemoveRemoteUnit(IRemoteUnit unit);
      /// <summary>
      /// Returns the remote unit selected by the given matcher.
      /// </summary>
      IRemoteUnit GetRemoteUnit(IChannelMatcher matcher);
      IRemoteUnit[] GetRemoteUnits();
      #endregion

      /// <summary>
      /// Closes every Channel in the Manager and removes all Remote Units.
      /// </summary>
      void CloseAll();
   }

   /// <summary>
   /// A predicate that decides whether a channel belongs to a remote unit or to a group of
   /// settings.
   /// </summary>
   public interface IChannelMatcher {
      bool IsMatch(IChannel channel);
   }

   public interface IRemoteUnitFactory : ILoggable {
      IRemoteUnit CreateRemoteUnit(IChannel channel);
      IRemoteUnit CreateRemoteUnit(IChannelMatcher matcher);
   }


   /// <summary>
   /// delegate that is executed whenever the State of a Channel changes
   /// </summary>
   public delegate void ChannelChangedHandler(IChannel channel, ChannelState state);
}
