/*
 * Drives the HTTP client against a local raw server whose reply is chosen by request path. It
 * covers the three ways a response body can end: a Content-Length, chunked transfer with trailers,
 * and the connection closing. Other tests check which exception each kind of fault raises. They
 * also check that a request stays Done after its timeout period passes, and that a request refuses
 * a second send while the first is still running.
 */
namespace Tests.WebCommUtils
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using ElveRo.WebCommUtils.Comm.HttpClient;
    using Xunit;

    /// <summary>HttpRequest through TcpRequestFactory, parsed by HttpResponse.</summary>
    public class HttpClientTests
    {
        private static string Replies(string requestLine)
        {
            // A request line reads "METHOD path VERSION", so element 1 of the space split is the
            // path.
            switch (requestLine.Split(' ')[1])
            {
                // Content-Length is 5, so only "hello" is body; the bytes after it are sent but
                // must be ignored.
                case "/length": return "HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nhelloIGNORED";
                // Chunk sizes are hex: 5 bytes "hello" with an extension ";x=1" to skip, then 6
                // bytes " world", then a zero chunk followed by the X-Sum trailer.
                case "/chunked": return "HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n5;x=1\r\nhello\r\n6\r\n world\r\n0\r\nX-Sum: 11\r\n\r\n";
                // HTTP/1.0 with no length: the body runs until the server closes the connection.
                case "/untilclose": return "HTTP/1.0 404 Not Found\r\nContent-Type: text/plain\r\n\r\nno such file";
                case "/badstatus": return "HTTP/1.1 2x0 OK\r\n\r\n";
                // Sleeps longer than the 300 ms timeout used below, but well within the 5 s wait
                // of the last test.
                case "/slow": Thread.Sleep(1500); return "HTTP/1.1 200 OK\r\n\r\n";
                // Announces 10 bytes but sends 3, so the close cuts the body short.
                default: return "HTTP/1.1 200 OK\r\nContent-Length: 10\r\n\r\nabc";
            }
        }

        private static string Body(IHttpResponse response)
        {
            using (var reader = new StreamReader(response.GetNewBodyStream()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void ReadsBodiesByLengthChunksAndClose()
        {
            using (var server = new RawHttpServer(Replies))
            {
                var length = server.Get("/length");
                Assert.Equal("200", length.StatusCode);
                Assert.Equal("hello", Body(length));
                Assert.Equal("GET /length HTTP/1.1", server.RequestLines[0]);

                var chunked = server.Get("/chunked");
                Assert.Equal("hello world", Body(chunked));
                Assert.Equal("11", chunked.Footers["X-Sum"]);
                Assert.Equal(ResponseState.Done, chunked.State);

                var notFound = server.Get("/untilclose");
                Assert.Equal("404", notFound.StatusCode);
                Assert.Equal("Not Found", notFound.Reason);
                Assert.Equal("no such file", Body(notFound));
                Assert.False(notFound.KeepAlive);
            }
        }

        [Fact]
        public void ParserFaultsFailTheRequest()
        {
            using (var server = new RawHttpServer(Replies))
            {
                var bad = Assert.Throws<ProtocolViolationException>(() => server.Get("/badstatus"));
                // A bad status line fails with the base exception, not with the subclass that
                // carries a partial response.
                Assert.IsNotType<HttpProtocolViolationException>(bad);

                // A cut body raises the subclass; its Response still holds the status and the 3
                // bytes that arrived.
                var cut = Assert.Throws<HttpProtocolViolationException>(() => server.Get("/cut"));
                Assert.Equal("200", cut.Response.StatusCode);
                Assert.Equal("abc", Body(cut.Response));

                // A request created with 300 is expected to time out before the server's 1500 ms
                // reply.
                var slow = server.Factory.CreateNewRequest(300);
                slow.Uri = "/slow";
                Assert.Throws<TimeoutException>(() => slow.GetResponse());
            }
        }

        /// <summary>Completes every write and read at once, on the caller's thread.</summary>
        private sealed class InstantStream : MemoryStream
        {
            private readonly MemoryStream reply;
            public InstantStream(string text) { reply = new MemoryStream(Encoding.ASCII.GetBytes(text)); }
            /// <summary>
            /// The callback runs before Begin returns, so the request completes on the test thread;
            /// the finished Task serves as the IAsyncResult.
            /// </summary>
            public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state) { var task = Task.FromResult(0); callback?.Invoke(task); return task; }
            public override void EndWrite(IAsyncResult ar) { }
            public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state) { var task = Task.FromResult(reply.Read(buffer, offset, count)); callback?.Invoke(task); return task; }
            /// <summary>
            /// EndRead takes the byte count that BeginRead read from the reply buffer and stored in
            /// the Task.
            /// </summary>
            public override int EndRead(IAsyncResult ar) => ((Task<int>)ar).Result;
        }

        [Fact]
        public void ARequestStaysDoneAfterItsTimeout_ASecondSendLeavesTheRunningOneAlone()
        {
            // The reply is complete at once, far inside the 200 ms timeout; the 500 ms sleep lets
            // that period pass so the test can see the state is still Done.
            var done = new HttpRequest { ServerStream = new InstantStream("HTTP/1.1 200 OK\r\nContent-Length: 2\r\n\r\nok"), Timeout = 200 };
            Assert.Equal("200", done.GetResponse().StatusCode);
            Thread.Sleep(500);
            Assert.Equal(RequestState.Done, done.State);

            using (var server = new RawHttpServer(Replies))
            {
                var request = server.Factory.CreateNewRequest();
                request.Uri = "/slow";
                var ar = request.BeginGetResponse(null, null);
                // A second send while the first is still waiting on the slow reply must throw and
                // leave the first to finish.
                Assert.Throws<InvalidOperationException>(() => request.BeginGetResponse(null, null));
                Assert.True(ar.AsyncWaitHandle.WaitOne(5000));
                Assert.Equal("200", request.EndGetResponse(ar).StatusCode);
            }
        }
    }
}
