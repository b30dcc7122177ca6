namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   /// <summary>
   /// manages all the Settings for all the RemoteUnits. also includes the logic of which settings to use.
   /// </summary>
   public interface ISettingsManager {
      /// <summary>
      /// sets the default settings. will use these settings for all Channels that are not matched by any setting
      /// </summary>
      void SetDefaultSettings(ChannelSettings settings);


      /// <summary>
      /// sets new settings for all Channels that are matched by the given criteria.
      /// </summary>
      void SetChannelSettings(IChannelMatcher criteria, ChannelSettings settings);
      /// <summary>
      /// remove a specific Channel setting again
      /// </summary>
      void ClearChannelSettings(IChannelMatcher criteria);


      /// <summary>
      /// gets the Settings which should be used for the given Channel
      /// </summary>
      ChannelSettings GetSettingsForChannel(IChannel channel);
      

      /// <summary>
      /// Manages a new channel and applys the right settings
      /// </summary>
      void ManageChannel(IChannel channel);
      /// <summary>
      /// unmangaes a channel so it can be used by other managers
      /// </summary>
      IChannel UnManageChannel(IChannel channel);
   }
}
