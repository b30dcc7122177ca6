/*
 * Builds HTTP requests that each run over a new TCP connection to the address and port fixed at
 * construction. The timeout overload delegates to the parameterless one and then sets the timeout.
 * The connection opens synchronously inside CreateNewRequest, so connection failures surface as
 * exceptions from the factory.
 */
using System.Net;
using System.Net.Sockets;
using ElveRo.WebCommUtils.Logging;
using ElveRo.WebCommUtils.Maintenance;

namespace ElveRo.WebCommUtils.Comm.HttpClient
{
    public class TcpRequestFactory : ALoggable, IRequestFactory
    {
        private readonly IPAddress address;
        private readonly int port;

        public TcpRequestFactory(IPAddress address, int port)
        {
            this.address = address;
            this.port = port;
        }

        public IHttpRequest CreateNewRequest(int timeout)
        {
            var r = CreateNewRequest();
            r.Timeout = timeout;
            return r;
        }

        public IHttpRequest CreateNewRequest()
        {
            var tc = new TcpClient();
            tc.Connect(address, port);
            var r = new HttpRequest() { ServerStream = tc.GetStream() };
            r.SetLogHandler(GetLogHandler());
            // The handler captures this request's own client, and it closes both the client and
            // the stream once the request reaches Done or Error.
            r.StateChanged += new RequestStateChangedHandler((IHttpRequest se, RequestState state) =>
            {
                if (state == RequestState.Done || state == RequestState.Error)
                {
                    tc.Close();
                    r.ServerStream.Close();
                }
            });
            return r;
        }
    }
}
