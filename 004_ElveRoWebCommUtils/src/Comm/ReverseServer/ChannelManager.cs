#region

using System;
using System.Collections.Generic;
using System.Threading;
using ElveRo.WebCommUtils.Logging;

#endregion

namespace ElveRo.WebCommUtils.Comm.ReverseServer
{
    /// <summary>
    /// The implementation of a ChannelManager
    /// </summary>
    public class ChannelManager : ALoggable, IChannelManager
    {
        private readonly object locker = new object();
        private readonly ChannelPool initializingChannels = new ChannelPool();
        private readonly ChannelPool readyChannels = new ChannelPool();

        private readonly List<IRemoteUnit> remoteUnits = new List<IRemoteUnit>();

        private readonly Timer secoundTicker;

        private IChannelMatcher channelValidator;
        private IRemoteUnitFactory remoteUnitFactory;
        private readonly ChannelSettings defaultSettings;

        public event ChannelChangedHandler ChannelChanged;


        public ChannelManager()
        {
            // The first check runs 1000 ms after construction and then every 1000 ms on a
            // thread-pool thread. The timer is kept in a field so it stays referenced for the life
            // of the manager.
            secoundTicker = new Timer(OnTimerTick, null, 1000, 1000);
            defaultSettings = new ChannelSettings();
        }

        #region public interface

        /// <summary>
        /// If set, used to create new Remote units
        /// </summary>
        public IRemoteUnitFactory RemoteUnitFactory
        {
            get { return remoteUnitFactory; }
            set { remoteUnitFactory = value; }
        }

        /// <summary>
        /// If set then channels are automagicaly validated
        /// </summary>
        public IChannelMatcher ChannelValidator
        {
            get { return channelValidator; }
            set
            {
                // Channels that fail the new validator are collected under the lock and closed
                // only after it is released, so state-change handling triggered by Close does not
                // run while the manager holds the lock.
                var channelsToClose = new List<IChannel>();
                Log(LogMessageType.Trace, "Setting new validator.");
                lock (locker)
                {
                    // Setting null turns validation off; channels that are already ready are then
                    // kept as they are.
                    channelValidator = value;

                    //Validate
                    if (channelValidator != null)
                    {
                        // A snapshot is iterated so the pool can change while the validator runs.
                        foreach (IChannel channel in readyChannels.ToArray())
                        {
                            if (!channelValidator.IsMatch(channel))
                            {
                                Log(LogMessageType.Debug,"Channel '#{0}' did not pass new validator. Channel will be closed.", channel.ID);
                                channelsToClose.Add(channel);
                            }
                        }
                    }
                }

                foreach (IChannel channel in channelsToClose)
                {
                    channel.Close();
                }
            }
        }

        /// <summary>
        /// List of initializing channels
        /// </summary>
        internal IChannel[] ChannelsInInitState
        {
            // Returns a snapshot; later changes to the pool are not reflected in it.
            get { return initializingChannels.ToArray(); }
        }

        /// <summary>
        /// Sets the default settings. These are then applied to all 
        /// (current and new) channels.
        /// </summary>
        /// <param name="cs"></param>
        public void SetDefaultSettings(ChannelSettings cs)
        {
            if (cs == null)
            {
                throw new ArgumentNullException("cs");
            }

            Log(LogMessageType.Trace, "Setting default settings to: {0}.", cs);

            // The settings are copied into the existing instance, so the object returned by
            // GetDefaultSettings keeps its identity and reflects the new values.
            defaultSettings.ApplySettings(cs);
        }

        /// <summary>
        /// Gets the default settings
        /// </summary>
        /// <returns></returns>
        public ChannelSettings GetDefaultSettings()
        {
            // The live instance is returned, not a copy; changes made to it affect channels added
            // afterwards.
            return defaultSettings;
        }

        /// <summary>
        /// List of all Ready channels
        /// </summary>
        public IChannel[] AllReadyChannels
        {
            get { return readyChannels.ToArray(); }
        }


        /// <summary>
        /// Adds a new channel
        /// </summary>
        /// <param name="channel">The new channel</param>
        public void AddChannel(IChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            Log(LogMessageType.Trace, "AddChannel called. Channel #{0}, state: {1}.", channel.ID , channel.State);

            // Default settings are pushed to the channel before it is registered.
            channel.ApplySettings(defaultSettings);

            lock (locker)
            {
                // A channel that is already tracked is ignored, so its StateChanged handler is
                // never subscribed twice.
                if (initializingChannels.Contains(channel) || readyChannels.Contains(channel))
                {
                    return;
                }
                initializingChannels.Add(channel);
            }

            //We do this after the fact
            channel.ApplySettings(defaultSettings); 
            // The handler is subscribed before the manual call below, so a channel that is already
            // Ready when added is still processed, and later transitions are seen as well.
            channel.StateChanged += OnStateChanged;
            //Call it manualy to check current state of new channel.
            OnStateChanged(channel, channel.State);
        }

        /// <summary>
        /// Closes all communication channels
        /// </summary>
        public void CloseAll()
        {

            Log(LogMessageType.Trace, "CloseAll called.");

            foreach (IChannel channel in initializingChannels.ToArray())
            {
                channel.Close();
            }
            foreach (IChannel channel in readyChannels.ToArray())
            {
                channel.Close();
            }
        }

        /// <summary>
        /// Add a new Reverse proxy that will map requests to specified target address
        /// </summary>
        /// <param name="unit"></param>
        public bool AddRemoteUnit(IRemoteUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            lock (locker)
            {
                if (remoteUnits.Contains(unit))
                {
                    return false;
                }

                //Check if we have a remote unit with matching matcher
                foreach (IRemoteUnit u in remoteUnits)
                {
                    // Units are kept unique by matcher equality, not only by reference, so a
                    // second unit with an equal matcher is rejected.
                    if (u.Matcher.Equals(unit.Matcher))
                    {
                        return false;
                    }
                }


                remoteUnits.Add(unit);

                Log(LogMessageType.Debug, "Added remote unit with matcher {0}.", unit.Matcher);
                return true;
            }
        }

        /// <summary>
        /// Removes remote unit from list
        /// </summary>
        /// <param name="unit"></param>
        public bool RemoveRemoteUnit(IRemoteUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            
            bool ret;
            lock (locker)
            {
                ret = remoteUnits.Remove(unit);
            }

            if (ret)
            {
                Log(LogMessageType.Trace, "Removed remote unit with matcher {0}.", unit.Matcher);
            }
            else
            {
                Log(LogMessageType.Trace, "Remote unit with matcher {0}: No such unit.", unit.Matcher);
            }

            return ret;
        }

        /// <summary>
        /// Gets matching remote unit from list
        /// </summary>
        /// <param name="matcher"></param>
        public IRemoteUnit GetRemoteUnit(IChannelMatcher matcher)
        {
            if (matcher == null)
            {
                throw new ArgumentNullException("matcher");
            }

            Log(LogMessageType.Trace, "GetRemoteUnit with matcher {0}.", matcher);


            lock (locker)
            {
                foreach (IRemoteUnit u in remoteUnits)
                {
                    if (u.Matcher.Equals(matcher))
                    {
                        return u;
                    }
                }
            }

            Log(LogMessageType.Trace, "GetRemoteUnit with matcher {0}: No such unit.", matcher);
            return null;
        }

        /// <summary>
        /// Gets all remote units
        /// </summary>
        /// <returns></returns>
        public IRemoteUnit[] GetRemoteUnits()
        {
            // Read without the lock, so it may run concurrently with additions made under it.
            return remoteUnits.ToArray();
        }
        #endregion


        private void OnTimerTick(object state)
        {
            Log(LogMessageType.Trace, "About to check for dead channels.");

            var remove = new List<IChannel>();
            // Only ready channels are checked; initializing channels are never closed by this
            // tick.
            foreach (IChannel channel in readyChannels.ToArray())
            {
                if (!channel.IsAlive)
                {
                    remove.Add(channel);
                }
            }

            Log(LogMessageType.Debug, "Found {0} dead channels closing them now.", remove.Count);

            // Close is called outside any lock, and the resulting state change detaches the
            // handler in OnStateChanged.
            foreach (IChannel channel in remove)
            {
                channel.Close();
            }
        }

        private void OnStateChanged(IChannel channel, ChannelState newState)
        {
            Log(LogMessageType.Trace, "Channel '#{0}' state changed to: {1}", channel.ID , newState);
            //Channel state has changed, we have to do thing based on it's new state

            if (ChannelChanged != null)
            {
                ChannelChanged(channel, newState);
            }

            switch (newState)
            {
                case ChannelState.Ready: //This channel is now ready to be used
                    lock (locker) //Channel may have been added to init configuration, remove it if it is there
                    {
                        initializingChannels.Remove(channel);

                        // Validation runs only once a channel reaches Ready, never while it is
                        // initializing.
                        if (channelValidator != null && !channelValidator.IsMatch(channel))
                        {
                            Log(LogMessageType.Debug, "Channel '#{0}' did not pass validator. Closing..", channel.ID);
                            channel.Close();
                            // Leaves the switch, so a channel rejected by the validator is never
                            // added to readyChannels or to a unit.
                            break;
                        }

                        // Called under the lock because GetOrCreateUnitForChannel reads and
                        // extends remoteUnits without locking itself.
                        IRemoteUnit unit = GetOrCreateUnitForChannel(channel);
                        if (unit != null)
                        {
                            // Added before the unit sees it, so a Close from there removes it again.
                            readyChannels.Add(channel);
                            unit.AddChannel(channel);
                            Log(LogMessageType.Debug, "Channel '#{0}' added to unit with matcher: {1}, unit now has {2} channels. ", channel.ID, unit.Matcher, unit.TotalChannelCount);
                        }
                        else
                        {
                            Log(LogMessageType.Debug, "No matching RemoteUnit for channel '#{0}' found. Closing..", channel.ID);
                            channel.Close();
                        }
                    }
                    break;
                case ChannelState.Error:
                // Error and Closed are terminal here: the handler is detached, and any later
                // events from this channel are no longer handled.
                case ChannelState.Closed:
                    //Channel has been closed, or is in error state - stop watching it
                    lock (locker)
                    {
                        initializingChannels.Remove(channel);
                        readyChannels.Remove(channel);
                    }
                    channel.StateChanged -= OnStateChanged;
                    break;
            }
        }



        /// <summary>
        /// Searches for matching remote unit, or creates one if possible
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        internal IRemoteUnit GetOrCreateUnitForChannel(IChannel channel)
        {
            //Check if channel matches any existing units
            foreach (IRemoteUnit u in remoteUnits)
            {
                // The first unit whose matcher accepts the channel wins, so insertion order
                // decides between overlapping matchers.
                if (u.Matcher.IsMatch(channel))
                {
                    return u;
                }
            }

            // Without a factory, unmatched channels get no unit and the caller closes them.
            if (remoteUnitFactory == null)
            {
                return null;
            }

            //Need to create a new unit..
            IRemoteUnit ret = remoteUnitFactory.CreateRemoteUnit(channel);
            // A null result from the factory is treated the same as having no factory.
            if (ret != null)
            {
                // Units created here skip the duplicate-matcher check that AddRemoteUnit performs.
                remoteUnits.Add(ret);
            }
            return ret;
        }

        #region logging overrides
        protected override void Log(LogMessageType type, string fmtMsg, params object[] objs)
        {
            // Every message from this class is prefixed so it can be told apart in a shared log.
            base.Log(type, "ChannelManager> " + fmtMsg, objs);
        }
        #endregion
    }
}
