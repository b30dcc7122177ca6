/*
 * Accepts one connection at a time on a background thread and reads bytes until the blank line
 * that ends the request head. It records the request line and writes back what the reply function
 * returns. It then shuts down its send side, so a body without a length ends there. The listener
 * binds port 0, and Port reads back the port actually bound. Dispose stops the listener, and the
 * blocking accept then throws and ends the loop.
 */
namespace Tests.WebCommUtils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using ElveRo.WebCommUtils.Comm.HttpClient;

    /// <summary>
    /// Test helper: an HTTP listener on 127.0.0.1 that reads each request head and answers it with
    /// the raw text the test's function gives for the request line, then closes the connection.
    /// </summary>
    public sealed class RawHttpServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<string, string> reply;
        /// <summary>
        /// Filled from the serving thread under a lock on the list itself.
        /// </summary>
        public readonly List<string> RequestLines = new List<string>();

        public RawHttpServer(Func<string, string> reply)
        {
            this.reply = reply;
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public TcpRequestFactory Factory => new TcpRequestFactory(IPAddress.Loopback, Port);

        public IHttpResponse Get(string uri)
        {
            var request = Factory.CreateNewRequest();
            request.Uri = uri;
            return request.GetResponse();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stopping the listener makes the blocking accept throw, and this is the
                    // loop's only exit.
                    return; // listener stopped
                }
                try
                {
                    using (client)
                    {
                        var stream = client.GetStream();
                        var head = new StringBuilder();
                        // Reading one byte at a time consumes nothing past the head; if the peer
                        // closes first, ReadByte returns -1 and the partial head is used.
                        while (!head.ToString().EndsWith("\r\n\r\n"))
                        {
                            int b = stream.ReadByte();
                            if (b < 0) break;
                            head.Append((char)b);
                        }
                        // The text before the first carriage return is the request line, for
                        // example "GET /length HTTP/1.1".
                        string line = head.ToString().Split('\r')[0];
                        lock (RequestLines) RequestLines.Add(line);
                        byte[] answer = Encoding.GetEncoding(28591).GetBytes(reply(line));
                        stream.Write(answer, 0, answer.Length);
                        // Ending the send side tells the client the stream is over, which a
                        // close-delimited reply depends on.
                        client.Client.Shutdown(SocketShutdown.Send);
                    }
                }
                catch (IOException)
                {
                    // the client went away first (timed out)
                }
                catch (SocketException)
                {
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
