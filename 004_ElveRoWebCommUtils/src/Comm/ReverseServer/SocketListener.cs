namespace ElveRo.WebCommUtils.Comm.ReverseServer
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using ElveRo.WebCommUtils.Logging;

    /// <summary>
    /// Simple socketlistener which listens to one provided IP and Port; whenever
    /// a device connects to this IP & port, the device is handed over to the
    /// ChannelManager.
    /// </summary>
    public class SocketListener : ALoggable, ISocketListener	
    {

        #region --- Fields ----

        private readonly IChannelFactory channelFactory;
        private readonly IChannelManager channelManager;

        private readonly object locker = new object();
        /// <summary>
        /// Default port; can only be changed before Start.
        /// </summary>
        private int port = 54719; //Lanverex-PG5Controls lanverex channel.
        private IPAddress address = IPAddress.Any;

        private bool listening = false;
        private Socket socket;

        #endregion

        #region --- Constructors ---

        /// <summary>
        /// Construtor
        /// 
        /// IP and Port can be set once this instance is created, but before calling Start.
        /// </summary>
        /// <param name="channelFactory">IChannelFactory</param>
        /// <param name="channelManager">IChannelManager</param>
        public SocketListener(IChannelFactory channelFactory, IChannelManager channelManager)
        {
            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }
            if (channelManager == null)
            {
                throw new ArgumentNullException("channelManager");
            }
            this.channelFactory = channelFactory;
            this.channelManager = channelManager;
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        /// Start listening on IP & Port.
        /// </summary>
        public void Start()
        {
            lock (locker)
            {
                if (this.listening)
                {
                    throw new InvalidOperationException("Already listening.");
                }

                try
                {
                    this.socket = new Socket(this.address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    this.socket.Bind(new IPEndPoint(this.address, this.port));
                    // Backlog of 10 pending connections queued by the OS before accept.
                    this.socket.Listen(10);
                    this.socket.BeginAccept(this.OnClientConnected, this.socket);
                    // listening becomes true only after bind, listen and the first BeginAccept all
                    // succeed; a failure is logged and rethrown to the caller.
                    this.listening = true;

                    Log(LogMessageType.Info, "Now Listeing on: {0}: {1}", this.address, this.port);
                }
                catch (Exception ex)
                {
                    Log(LogMessageType.Error, "Error while creating listen socket: {0}", ex.Message);
                    if (this.socket != null)
                    {
                        this.socket.Close();
                        this.socket = null;
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Stop listening.
        /// </summary>
        public void Stop()
        {
            lock (locker)
            {
                if (!this.listening)
                {
                    Log(LogMessageType.Debug, "Cannot stop if Start() was not successful.");
                    throw new InvalidOperationException("Not listening.");
                }

                // Closing the socket completes the pending accept, whose callback then sees
                // listening == false and returns.
                this.socket.Close();
                this.socket = null;
                this.listening = false;
                Log(LogMessageType.Info, "No longer listening.");
            }
        }

        private void OnClientConnected(IAsyncResult ar)
        {
            Socket s = (Socket)ar.AsyncState;

            Log(LogMessageType.Trace, "A new client connected.");

            // Holding the lock means Stop cannot close the socket between the listening check and
            // EndAccept.
            lock (locker) //Protect the overall operation to ensure the listener doesn't stop during accept
            {
                if (!this.listening)
                {
                    return; //Our object has stopped listening already, no further action is needed
                }

                Socket device = null;
                try
                {
                    // The callback runs on a thread-pool thread.
                    device = s.EndAccept(ar);
                    IChannel ch = channelFactory.CreateChannel(device);
                    channelManager.AddChannel(ch);
                    //Channel is now taken care of by ChannelManager

                    Log(LogMessageType.Trace, "Client '{0}' sucessfully handed over to ChannelManager.", device.RemoteEndPoint);
                }
                catch (Exception ex)
                {
                    // device is null when EndAccept itself fails; the resulting exception is
                    // swallowed and "n/a" remains.
                    string remAddr = "n/a"; //Client disconnects right after connect -> cannot get its IP
                    try
                    {
                        remAddr = device.RemoteEndPoint.ToString();
                    }
                    catch
                    {
                    }
                    Log(LogMessageType.Error, "Client '{0}' could not be added to channel manager: {1}", remAddr, ex.Message);
                }

                try
                {
                    // Accepting is re-armed whether or not handing the last client over succeeded,
                    // so one bad client doesn't stop the listener.
                    s.BeginAccept(this.OnClientConnected, s);
                    Log(LogMessageType.Trace, "Waiting for new incomming client.");
                }
                catch (Exception ex)
                {
                    Log(LogMessageType.Error, "Error while calling BeginAccept: {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Prefixes every message from this class so log lines can be traced to the listener.
        /// </summary>
        protected override void Log(LogMessageType type, string fmtMsg, params object[] objects)
        {
            base.Log(type, "SocketListener> " + fmtMsg, objects);
        }

        #endregion

        #region --- Properties ---

        /// <summary>
        /// IP to which the socket shall bind and listen. Defaults to IPAddress.Any
        /// Cannot be changed if Start has already been called.
        /// </summary>
        public IPAddress Address
        {
            get
            {
                return this.address;
            }
            set
            {
                // The check reads listening without taking locker.
                if (this.listening)
                    throw new InvalidOperationException("Cannot change address while listening.");
                if (value == null)
                    throw new ArgumentNullException();
                this.address = value;
            }
        }

        /// <summary>
        /// Port to which the socket shall bind and listen.
        /// Cannot be changed if Start has already been called.
        /// </summary>
        public int Port
        {
            get
            {
                return this.port;
            }
            set
            {
                if (this.listening)
                    throw new InvalidOperationException("Cannot change port while listening.");
                // Valid TCP ports are 1 to 65535; 0 would let the OS pick a port and is rejected.
                if (value <= 0 || value > 0xFFFF)
                    throw new ArgumentOutOfRangeException();
                this.port = value;
            }
        }

        #endregion

    }
}
