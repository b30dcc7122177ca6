namespace ElveRo.WebCommUtils.Comm.ReverseServer
{
    using System;

    /// <summary>
    /// Holds settings for channels.
    /// ChannelSetting objects can either be managed by an ISettingsManager,
    /// or simply be passed to each channel instance (IChannel.ApplySettings).
    /// </summary>
    public class ChannelSettings
    {

        #region --- Fields ---

        /// <summary>
        /// Times are in milliseconds; signed so that -1 can stand for no timeout, while the
        /// keep-alive values are unsigned.
        /// </summary>
        private int initializationTimeout = 30 * 1000; //ms, -1 == infinity
        private bool keepAliveEnabled = true; //true if keepalive packets shall be sent
        /// <summary>
        /// Intended to stay greater than keepAliveInterval; nothing in this class enforces that.
        /// </summary>
        private uint keepAliveTime = 60 * 1000; //ms, time between last packet and first keepalive
        private uint keepAliveInterval = 60 * 1000; //ms, interval for keepalive
        private int communicationTimeout = 10 * 1000; //ms, -1 == infinity

        /// <summary>
        /// The delegate for the SettingsChanged event.
        /// </summary>
        /// <param name="channelSettings"></param>
        public delegate void SettingsChangedHandler(ChannelSettings channelSettings);
        /// <summary>
        /// Event fired whenever a value is changed in this instance.
        /// </summary>
        public event SettingsChangedHandler Changed;

        #endregion

        #region --- Public Methods ---

        /// <summary>
        /// Apply the settings of the passed ChannelSettings instance to this instance.
        /// If no changes are made, no related events are fired.
        /// </summary>
        /// <param name="settings"></param>
        public void ApplySettings(ChannelSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // The comparison is made before copying so that Changed fires at most once for the
            // whole batch, and not at all when every value already matches.
            bool changed = false;
            if (this.initializationTimeout != settings.InitializationTimeout
                || this.communicationTimeout != settings.CommunicationTimeout
                || this.keepAliveEnabled != settings.KeepAliveEnabled
                || this.keepAliveTime != settings.KeepAliveTime
                || this.keepAliveInterval != settings.KeepAliveInterval)
            {
                changed = true;
            }
            // Fields are assigned directly, bypassing the property setters, so no per-value
            // Changed events fire here.
            this.initializationTimeout = settings.InitializationTimeout;
            this.keepAliveEnabled = settings.KeepAliveEnabled;
            this.keepAliveInterval = settings.KeepAliveInterval;
            this.keepAliveTime = settings.KeepAliveTime;
            this.communicationTimeout = settings.CommunicationTimeout;

            if (changed)
            {
                FireChangedEvent();
            }
        }

        #endregion

        #region --- Private methods ---

        /// <summary>
        /// Handlers run synchronously on the thread that changed the value, so a slow or throwing
        /// handler delays or aborts the setter or ApplySettings call.
        /// </summary>
        private void FireChangedEvent()
        {
            // The field is read twice, so a handler removed on another thread between the check
            // and the call can leave it null.
            if (Changed != null)
            {
                Changed(this);
            }
        }

        public override string ToString()
        {
            return string.Format("[CS > initTO: {0}, commTO: {1}, k.A.Enbled: {2}, k.A.Time: {3}, k.A.Interval: {4}]",
                initializationTimeout, communicationTimeout,
                keepAliveEnabled,
                keepAliveTime,
                keepAliveInterval);
        }

        #endregion

        #region --- Properties ---

        /// <summary>
        /// Time in ms the channel shall wait before timing out in the initialization phase.
        /// -1 for infinity.
        /// </summary>
        public int InitializationTimeout
        {
            get
            {
                return this.initializationTimeout;
            }
            set
            {
                // Setting the current value is a no-op, so the event only reports real changes.
                if (this.initializationTimeout == value) //avoid unnecessary fire change event
                    return;
                this.initializationTimeout = value;
                FireChangedEvent();
            }
        }

        /// <summary>
        /// Set to true to enable keepalive packets.
        /// </summary>
        public bool KeepAliveEnabled
        {
            get
            {
                return this.keepAliveEnabled;
            }
            set
            {
                if (this.keepAliveEnabled == value) //avoid unnecessary fire change event
                    return;
                this.keepAliveEnabled = value;
                FireChangedEvent();
            }
        }

        /// <summary>
        /// Sets the time (in ms) the channel must not be used over the period (except keepalive packets).
        /// Must be greater than interval!
        /// </summary>
        public uint KeepAliveTime
        {
            get
            {
                return this.keepAliveTime;
            }
            set
            {
                if (this.keepAliveTime == value) //avoid unnecessary fire change event
                    return;
                this.keepAliveTime = value;
                FireChangedEvent();
            }
        }

        /// <summary>
        /// Sets the interval (in ms) after which a new keepalive packet is sent.
        /// Must be smaller than KeepAliveTime!
        /// </summary>
        public uint KeepAliveInterval
        {
            get
            {
                return this.keepAliveInterval;
            }
            set
            {
                if (this.keepAliveInterval == value) //avoid unnecessary fire change event
                    return;
                this.keepAliveInterval = value;
                FireChangedEvent();
            }
        }

        /// <summary>
        /// Time in ms the channel shall wait before timing out while no communication occurs
        /// and no keepalive packet is sent.
        /// If a keepalive packet is sent, this timeout is reset and restarts
        /// once a communication occurs.
        /// -1 for infinity.
        /// </summary>
        public int CommunicationTimeout
        {
            get
            {
                return communicationTimeout;
            }
            set
            {
                if (communicationTimeout == value) //avoid unnecessary fire change event
                    return;
                communicationTimeout = value;
                FireChangedEvent();
            }
        }

        #endregion

    }
}
