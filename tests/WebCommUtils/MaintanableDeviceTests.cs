/*
 * Checks how MaintanableDevice reads ftp.json listings and reports errors, against a raw listener
 * that picks each canned reply from the request line. One test covers the path from a good listing
 * through refused reads and downloads to a delete that keeps failing.
 */
namespace Tests.WebCommUtils
{
    using System.Linq;
    using ElveRo.WebCommUtils.Maintenance;
    using Xunit;

    /// <summary>MaintanableDevice reading ftp.json listings from the test listener.</summary>
    public class MaintanableDeviceTests
    {
        private static string Json(string status, string json)
        {
            // Content-Length is the string's character count. That equals its byte count only
            // because every body here is ASCII.
            return "HTTP/1.1 " + status + "\r\nContent-Length: " + json.Length + "\r\n\r\n" + json;
        }

        [Fact]
        public void ReadsAListingAndReportsFtpErrors()
        {
            // A /M1: listing gets three entries, and rmdir gets a 500 with an empty body. Anything
            // else gets a 550 whose JSON body carries status -9.
            using (var server = new RawHttpServer(line => line.Contains("dir=/M1:&")
                ? Json("200 OK", "[{\"name\":\"a.sprg\",\"isDirectory\":false,\"size\":12,\"owner\":1},"
                                 + "{\"name\":\"broken\"},{\"name\":\"WEB\",\"isDirectory\":true,\"size\":0,\"owner\":0}]")
                : line.Contains("rmdir=") ? "HTTP/1.1 500 Error\r\nContent-Length: 0\r\n\r\n"
                : Json("550 Error", "{\"status\":-9,\"desc\":\"Access denied\"}")))
            {
                var device = new MaintanableDevice(server.Factory) { FtpUser = "u", FtpPassword = "p" };

                var entries = device.ReadDirectory("/M1:").ToList();
                // The entry with only a name is dropped from the listing.
                Assert.Equal(new[] { "a.sprg", "WEB" }, entries.Select(e => e.Name));
                Assert.Equal(12, entries[0].Size);
                Assert.True(entries[1].IsDirectory);
                // The FTP user and password travel in the query as usr=user,password.
                Assert.Equal("GET /cgi-bin/ftp.json?dir=/M1:&usr=u,p HTTP/1.1", server.RequestLines[0]);

                var e = Assert.Throws<FtpJsonException>(() => device.ReadDirectory("/M2:"));
                // Status -9 is reported as AccessDenied.
                Assert.Equal(FtpJsonStatus.AccessDenied, e.Status);
                Assert.Equal("550", e.StatusCode);
                // the JSON error body of a download reaches the caller as the device's error
                Assert.Equal(FtpJsonStatus.AccessDenied, Assert.Throws<FtpJsonException>(() => device.GetFile("/M2:/a.sprg")).Status);
                // when every attempt fails, the last attempt's error is reported
                Assert.Throws<ResponseException>(() => device.DeleteDirectory("/M1:/old"));
                // Six rmdir requests reach the listener before the ResponseException.
                Assert.Equal(6, server.RequestLines.Count(l => l.Contains("rmdir=")));
            }
        }
    }
}
