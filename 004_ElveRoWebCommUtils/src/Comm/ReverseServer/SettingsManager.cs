namespace ElveRo.WebCommUtils.Comm.ReverseServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The SettingsManager class is an ISettingsManager implementation.
    /// 
    /// The settings can be managed by this class: The managed channel is passed
    /// to this class. This class applies the settings to the channel and
    /// manages it to reflact any settings changes.
    /// See IChannel.ApplySettings() for more information on how this works.
    /// </summary>
    public class SettingsManager : ISettingsManager
    {

        /// <summary>
        /// managedChannels also serves as the lock for specificSettings and defaultSettings in
        /// every public method.
        /// </summary>
        private readonly ChannelPool managedChannels = new ChannelPool();
        /// <summary>
        /// A list rather than a dictionary because lookup runs through IChannelMatcher.IsMatch in
        /// insertion order; the first matching entry wins.
        /// </summary>
        private readonly List<KeyValuePair<IChannelMatcher, ChannelSettings>> specificSettings = new List<KeyValuePair<IChannelMatcher, ChannelSettings>>();
        private ChannelSettings defaultSettings;

        #region ISettingsManager Members

        /// <summary>
        /// Start managing a channel.
        /// </summary>
        /// <param name="channel"></param>
        public void ManageChannel(IChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            lock (managedChannels)
            {
                // Resolution order is channel specific, channel provided, then default; cs may be
                // null when none are set.
                ChannelSettings cs = GetSettingsForChannelUnlocked(channel);
                channel.ApplySettings(cs);
                managedChannels.Add(channel);
            }
        }

        /// <summary>
        /// Use this to stop managing a channel. When a channel is unmaneged, settings changes
        /// are no longer handled.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public IChannel UnManageChannel(IChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            IChannel ch;
            lock (managedChannels)
            {
                // Only stops tracking; settings already applied to the channel stay in effect.
                ch = managedChannels.Remove(channel);
            }
            return ch;
        }

        /// <summary>
        /// Set the default settings used for managed channels, if no other settings apply.
        /// Using default settings only makes sense when using ManageChannel.
        /// </summary>
        /// <param name="defaults"></param>
        public void SetDefaultSettings(ChannelSettings defaults)
        {
            if (defaults == null)
            {
                throw new ArgumentNullException("defaults");
            }
            lock (managedChannels)
            {
                // Only channels that would fall through to the defaults are updated; those with
                // specific or self-provided settings keep theirs.
                this.defaultSettings = defaults;
                foreach (IChannel i in managedChannels.ToArray())
                {
                    if (i.ChannelProvidedSettings == null && GetChannelSpecificSettingsUnlocked(i) == null)
                    {
                        i.ApplySettings(defaults);
                    }
                }
            }
        }

        /// <summary>
        /// Sets channel specific settings. IChannelMatcher can be used to create an interface
        /// to identify channels. For example, you can create a class which has some identifying attribute (username)
        /// and which implements IChannelMatcher; then, this channel is identified through this matcher
        /// and the channel specific settings are applied.
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="settings"></param>
        public void SetChannelSettings(IChannelMatcher criteria, ChannelSettings settings)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            KeyValuePair<IChannelMatcher, ChannelSettings> pair = new KeyValuePair<IChannelMatcher, ChannelSettings>(criteria, settings);
            lock (managedChannels)
            {
                for (int i = 0; i < specificSettings.Count; i++) //Don't use foreach, we alter the collection
                {
                    // Equality goes through the matcher's Equals, so two ChannelPropertyMatcher
                    // instances with identical properties replace each other.
                    if (specificSettings[i].Key.Equals(criteria))
                    {
                        //settings exist for this criteria, we update to the new setting
                        specificSettings[i] = pair;
                        // When an existing entry is replaced, matching managed channels are re-applied
                        // with their resulting settings.
                        foreach (IChannel managed in managedChannels.GetChannels(criteria))
                        {
                            managed.ApplySettings(GetSettingsForChannelUnlocked(managed));
                        }
                        return;
                    }
                }
                //settings don't yet exist: add new
                specificSettings.Add(pair);
                //look which managed channels correspond to this settings, apply the change
                foreach (IChannel ch in managedChannels.GetChannels(criteria))
                {
                    ch.ApplySettings(settings);
                }
            }
        }

        /// <summary>
        /// Use this to clear the channel specific settings for this criteria.
        /// </summary>
        /// <param name="criteria"></param>
        public void ClearChannelSettings(IChannelMatcher criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }
            lock (managedChannels)
            {
                for (int i = 0; i < specificSettings.Count; i++) //Don't use foreach, we alter the collection
                {
                    if (specificSettings[i].Key.Equals(criteria))
                    {
                        // Channels that used the removed settings keep them; nothing falls back to
                        // provided or default settings here.
                        specificSettings.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Get the settings for a channel.
        /// The order in which the settings are used is: channel specific, channel provided, default.
        /// 
        /// If no settings can be found, null is returned.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public ChannelSettings GetSettingsForChannel(IChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            lock (managedChannels)
            {
                return GetSettingsForChannelUnlocked(channel);
            }
        }

        // Method doesn't lock because it is called by methods which already locked.
        private ChannelSettings GetSettingsForChannelUnlocked(IChannel channel)
        {
            // Caller must hold the managedChannels lock.
            ChannelSettings cs;
            //Look for channel specific settings
            cs = GetChannelSpecificSettingsUnlocked(channel);
            if (cs != null)
            {
                return cs;
            }

            //Otherwise, look for channel provided settigns
            cs = channel.ChannelProvidedSettings;
            if (cs != null)
            {
                return cs;
            }

            //Otherwise, return the defualt one (which may be null)
            return this.defaultSettings;
        }

        private ChannelSettings GetChannelSpecificSettingsUnlocked(IChannel channel)
        {
            ChannelSettings cs;
            for (int i = 0; i < this.specificSettings.Count; i++)
            {
                KeyValuePair<IChannelMatcher, ChannelSettings> pair = specificSettings[i];
                if (pair.Key.IsMatch(channel))
                {
                    cs = specificSettings[i].Value;
                    return cs;
                }
            }
            return null;
        }

        #endregion

    }
}
