/*
 * Tests the side where controllers open the connection and a channel manager decides which
 * channels to keep. A local dial-in channel reads the announcement byte by byte on its own thread,
 * stores the parsed name=value pairs, and only then reports Ready. The manager checks the
 * properties against its validator and, as the tests expect, closes a channel that has no unit
 * registered for it. A second channel starts out Ready, so the manager's handling can be seen
 * without any socket. The last check is that SocketListener.Start throws on a port that is already
 * bound.
 */
namespace Tests.WebCommUtils
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using ElveRo.WebCommUtils.Comm.ReverseServer;
    using ElveRo.WebCommUtils.Logging;
    using Xunit;

    /// <summary>A controller dials in to SocketListener and announces itself with a name=value block.</summary>
    public class ReverseServerTests
    {
        /// <summary>The caller's channel: reads the connection establishing string with NameValueParser.</summary>
        private sealed class DialInChannel : IChannel, IChannelFactory
        {
            /// <summary>
            /// The instance is its own factory, so it holds only the socket of the latest dial-in.
            /// </summary>
            private Socket socket;
            public event ChannelStateChangedHandler StateChanged;
            public int ID => 1;
            public ChannelState State { get; private set; }
            public string ErrorMessage => null;
            public NameValueCollection Properties { get; private set; }
            public DateTime ConnectTime => DateTime.Now;
            public ChannelSettings CurrentSettings { get; } = new ChannelSettings();
            public bool HasChannelProvidedSettings => false;
            public ChannelSettings ChannelProvidedSettings => null;
            public bool IsAlive => State == ChannelState.Ready;
            public void ApplySettings(ChannelSettings settings) => CurrentSettings.ApplySettings(settings);
            public Stream GetStream() => new NetworkStream(socket);
            public void SetLogHandler(LogHandler logHandler) { }

            public IChannel CreateChannel(Socket client)
            {
                socket = client;
                // The reader runs on a background thread so CreateChannel returns to the listener
                // at once; until the block is parsed, State keeps its default.
                new Thread(() =>
                {
                    var parser = new NameValueParser();
                    // One byte per Receive until the parser finds the end of the block or the peer
                    // closes, when Receive returns 0 and the loop stops.
                    var buffer = new byte[1];
                    while (!parser.IsParsingComplete && socket.Receive(buffer) == 1) parser.Parse(buffer[0]);
                    Properties = parser.GetResult();
                    // Properties are set before the state change, so a handler that sees Ready can
                    // read them.
                    SetState(ChannelState.Ready);
                }) { IsBackground = true }.Start();
                return this;
            }

            public void Close()
            {
                socket.Close();
                SetState(ChannelState.Closed);
            }

            private void SetState(ChannelState state)
            {
                State = state;
                // The event is raised on whichever thread changes the state: the reader thread for
                // Ready, the caller for Closed.
                StateChanged?.Invoke(this, state);
            }
        }

        /// <summary>A channel that is ready at once and closes on the caller's thread.</summary>
        private sealed class ReadyChannel : IChannel
        {
            public event ChannelStateChangedHandler StateChanged;
            public int ID => 2;
            public ChannelState State { get; private set; } = ChannelState.Ready;
            public string ErrorMessage => null;
            public NameValueCollection Properties { get; } = new NameValueCollection();
            public DateTime ConnectTime => DateTime.Now;
            public ChannelSettings CurrentSettings { get; } = new ChannelSettings();
            public bool HasChannelProvidedSettings => false;
            public ChannelSettings ChannelProvidedSettings => null;
            public bool IsAlive => State == ChannelState.Ready;
            public void ApplySettings(ChannelSettings settings) => CurrentSettings.ApplySettings(settings);
            public Stream GetStream() => Stream.Null;
            public void SetLogHandler(LogHandler logHandler) { }
            /// <summary>
            /// Closing raises the event at once on the caller's thread, so the manager's reaction
            /// is complete before AddChannel returns.
            /// </summary>
            public void Close() { State = ChannelState.Closed; StateChanged?.Invoke(this, ChannelState.Closed); }
        }

        [Fact]
        public void AChannelClosedForWantOfAUnitIsNotReady_StartOnATakenPortThrows()
        {
            var manager = new ChannelManager();
            var channel = new ReadyChannel();
            // The manager closes a ready channel with no unit behind it while it is being added,
            // so the channel never shows among the ready channels.
            manager.AddChannel(channel);
            Assert.Equal(ChannelState.Closed, channel.State);
            Assert.Empty(manager.AllReadyChannels);

            // Holds a port so the SocketListener has to fail when it binds the same one.
            var taken = new TcpListener(IPAddress.Loopback, 0);
            taken.Start();
            try
            {
                var listener = new SocketListener(new DialInChannel(), manager) { Address = IPAddress.Loopback, Port = ((IPEndPoint)taken.LocalEndpoint).Port };
                Assert.Throws<SocketException>(() => listener.Start());
            }
            finally
            {
                taken.Stop();
            }
        }

        [Fact]
        public void AcceptsADialInAndReadsItsProperties()
        {
            // Only channels whose properties match serial 1234 pass validation and reach Ready.
            var manager = new ChannelManager { ChannelValidator = new ChannelPropertyMatcher(new[,] { { "serial", "1234" } }) };
            IChannel ready = null;
            var closed = new ManualResetEventSlim();
            // The handler runs on channel threads; ready is assigned before closed is signalled,
            // so it is set once the wait below succeeds.
            manager.ChannelChanged += (channel, state) =>
            {
                if (state == ChannelState.Ready) ready = channel;
                if (state == ChannelState.Closed) closed.Set();
            };
            // Binding port 0 yields a free port number, which is released again for the
            // SocketListener to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new SocketListener(new DialInChannel(), manager) { Address = IPAddress.Loopback, Port = port };
            listener.Start();
            try
            {
                using (var controller = new TcpClient())
                {
                    controller.Connect(IPAddress.Loopback, port);
                    // Each pair ends with a newline, and the empty line closes the block.
                    byte[] hello = Encoding.ASCII.GetBytes("SERIAL=1234\nversion=2.0.0\n\n");
                    controller.GetStream().Write(hello, 0, hello.Length);

                    // Validated, then closed by the manager: no remote unit is registered for it.
                    Assert.True(closed.Wait(5000));
                    // ready is set only by a Ready event, so this also shows the channel passed
                    // validation before it was closed.
                    Assert.Equal("2.0.0", ready.Properties["version"]);
                }
            }
            finally
            {
                listener.Stop();
                // Closes any channel still held, so no reader thread outlives the test with an
                // open socket.
                manager.CloseAll();
            }
        }
    }
}
