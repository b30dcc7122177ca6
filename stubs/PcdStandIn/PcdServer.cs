// Stand-in for the controller (PCD) and its web server: no controller exists on these machines. It answers the
// value CGIs (readVal / writeVal / getValues) and /cgi-bin/ftp.json that 004's MaintanableDevice sends through
// HttpRequest, one TCP connection per request on 127.0.0.1, and keeps the controller's file system in a folder of
// its own: "/M1:/PCD_BACKUP/x.sprg" is <root>/M1/PCD_BACKUP/x.sprg (the ':' of a device name is dropped; <root>/M1
// exists from the start). Each request line is logged to standard output.
namespace PcdStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using ElveRo.WebCommUtils.Maintenance;

    public class PcdServer
    {
        private const string LoginPage =
            "<html><head><title>PCD Web-Server Login</title></head><body><form action=\"/login.cgi\" method=\"post\">" +
            "<input type=\"password\" name=\"pwd\"/></form></body></html>";

        private readonly Dictionary<string, string> values = new Dictionary<string, string>
        {
            { "NT-PCD,State", "RUN" },
            { "NT-Update,SaveMode", "0" },
            { "NT-PCD,Restore", "0" },
            { "NT-Update,Restore", "{\"status\":0}" },
            { "CFG-FTPServer,FTPRemoveDefaultUser", "1" },
            { "CFG-FTPServer,FTPStart", "0" },
            { "CFG-HttpDirect,Enable", "0" },
            { "SYS-Cpu,SerialNumber", "1A2B3C4D" },
        };

        // Salt and time of the service-key login; the tags exist only on a controller with a service key.
        private readonly string salt = "5F3759DF";
        private readonly string time = DateTime.UtcNow.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);

        private TcpListener listener;
        private string restoreTag;
        private string restoreFile;
        private int restorePolls;

        public PcdServer(string root)
        {
            Root = Path.GetFullPath(root);
            FtpUser = string.Empty;
            FtpPassword = string.Empty;
        }

        /// <summary>Folder that stands for the controller's file system.</summary>
        public string Root { get; }

        /// <summary>Web server password checked in the "pwd" cookie; none when empty.</summary>
        public string WebPassword { get; set; }

        public string FtpUser { get; set; }

        public string FtpPassword { get; set; }

        /// <summary>Service key of the controller; when set, only the credentials ServiceKeyAuth derives are accepted.</summary>
        public string ServiceKey { get; set; }

        public int Port { get; private set; }

        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i].TrimStart('-')] = args[i + 1];
            }
            string value;
            var server = new PcdServer(options.TryGetValue("root", out value) ? value : "PcdRoot")
            {
                WebPassword = options.TryGetValue("password", out value) ? value : null,
                FtpUser = options.TryGetValue("ftp-user", out value) ? value : string.Empty,
                FtpPassword = options.TryGetValue("ftp-password", out value) ? value : string.Empty,
                ServiceKey = options.TryGetValue("service-key", out value) ? value : null,
            };
            server.Start(options.TryGetValue("port", out value) ? int.Parse(value) : 80);
            Console.WriteLine("PCD stand-in listening on 127.0.0.1:{0}, file system {1}", server.Port, server.Root);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start(int port)
        {
            Directory.CreateDirectory(Path.Combine(Root, "M1"));
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "PCD stand-in" }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var head = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
                    Console.WriteLine(head[0]);
                    var headers = head.Skip(1).Where(h => h.Contains(":"))
                        .ToDictionary(h => h.Substring(0, h.IndexOf(':')).Trim(), h => h.Substring(h.IndexOf(':') + 1).Trim(),
                            StringComparer.OrdinalIgnoreCase);
                    string length;
                    var body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                    for (int read = 0, n; read < body.Length; read += n)
                    {
                        if ((n = stream.Read(body, read, body.Length - read)) == 0) throw new IOException("Body ended early.");
                    }
                    string cookie;
                    headers.TryGetValue("Cookie", out cookie);
                    var uri = head[0].Substring(head[0].IndexOf(' ') + 1, head[0].LastIndexOf(' ') - head[0].IndexOf(' ') - 1);
                    var query = uri.Contains("?") ? uri.Substring(uri.IndexOf('?') + 1) : string.Empty;
                    var path = uri.Contains("?") ? uri.Substring(0, uri.IndexOf('?')) : uri;
                    int status;
                    string contentType;
                    byte[] reply;
                    lock (values)
                    {
                        reply = Answer(path, query, cookie, body, out status, out contentType);
                    }
                    var header = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                        status, status == 200 ? "OK" : status == 404 ? "Not Found" : "Error", contentType, reply.Length);
                    stream.Write(Encoding.ASCII.GetBytes(header), 0, header.Length);
                    stream.Write(reply, 0, reply.Length);
                }
                catch (Exception e)
                {
                    Console.WriteLine("  connection failed: " + e.Message);
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                var b = stream.ReadByte();
                if (b < 0) throw new IOException("Connection closed in the request head.");
                head.Append((char)b);
            }
            return head.ToString();
        }

        private byte[] Answer(string path, string query, string cookie, byte[] body, out int status, out string contentType)
        {
            status = 200;
            contentType = "text/plain";
            ServiceKeyAuth auth = null;
            if (ServiceKey != null)
            {
                auth = new ServiceKeyAuth(ServiceKey, values["SYS-Cpu,SerialNumber"], salt, time);
                if (path == "/cgi-bin/getValues.exe" && query == "SYS-Cpu,SerialNumber&CFG-PCDAuth,Salt&SYS-PCDAuth,Time")
                {
                    return Text(values["SYS-Cpu,SerialNumber"] + "&" + salt + "&" + time);
                }
            }
            var password = auth != null ? auth.Password : WebPassword;
            var sentPassword = cookie != null && cookie.StartsWith("pwd=", StringComparison.Ordinal) ? cookie.Substring(4).Split(';')[0] : null;
            if (!string.IsNullOrEmpty(password) && !string.Equals(password, sentPassword, StringComparison.OrdinalIgnoreCase))
            {
                contentType = "text/html";
                return Text(LoginPage);
            }
            switch (path)
            {
                case "/cgi-bin/readVal.exe":
                    return Text(ReadValue(query));
                case "/cgi-bin/writeVal.exe":
                    return Text(WriteValue(query));
                case "/cgi-bin/getValues.exe":
                    return Text(GetValues(query));
                case "/cgi-bin/ftp.json":
                    var parameters = query.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                        .ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty);
                    string user;
                    parameters.TryGetValue("usr", out user);
                    if (user != (auth != null ? auth.User + "," + auth.Password : FtpUser + "," + FtpPassword))
                    {
                        return FtpError(out status, out contentType, FtpJsonStatus.AccessDenied, "Access denied");
                    }
                    return Ftp(parameters, body, out status, out contentType);
                default:
                    status = 404;
                    return Text("Not found");
            }
        }

        private string GetValues(string query)
        {
            return string.Join("&", query.Split('&').Select(ReadValue));
        }

        private string ReadValue(string tag)
        {
            if (tag == restoreTag)
            {
                var busy = ++restorePolls <= 3;
                var found = File.Exists(Local(restoreFile));
                if (tag == "NT-PCD,Restore")
                {
                    return busy ? "1," + (2 * restorePolls - 1) + ",-1"
                        : (found ? "2,3,-1," : "-2,-4,-1,") + restoreFile;
                }
                return busy ? "{\"status\":1,\"msg\":\"Restoring " + restoreFile + "\"}"
                    : found ? "{\"status\":2}" : "{\"status\":-1,\"errorcode\":-4}";
            }
            if (tag.StartsWith("NT-FileSys,DeviceActionStatus[", StringComparison.Ordinal))
            {
                // A started compression is reported once, then finished.
                string state;
                if (!values.TryGetValue(tag, out state)) return "Action not started";
                values[tag] = "Finished OK";
                return state;
            }
            string value;
            return values.TryGetValue(tag, out value) ? value : "Tag not found";
        }

        private string WriteValue(string query)
        {
            // "TAG=VALUE", or "TAG+VALUE" as in "NT-Config,Save+HttpDirect".
            var index = query.IndexOf('=') >= 0 ? query.IndexOf('=') : query.IndexOf('+');
            var tag = index < 0 ? query : query.Substring(0, index);
            var value = index < 0 ? string.Empty : query.Substring(index + 1);
            switch (tag)
            {
                case "NT-PCD,State":
                    values[tag] = value;
                    return "0";
                case "NT-PCD,Restore":
                case "NT-Update,Restore":
                    restoreTag = tag;
                    restoreFile = value;
                    restorePolls = 0;
                    return tag == "NT-PCD,Restore" ? "0" : "{\"status\":0}";
                case "NT-Update,Reboot":
                    // The controller restarts in normal mode.
                    values["NT-Update,SaveMode"] = "0";
                    values["NT-PCD,State"] = "RUN";
                    return value;
            }
            if (tag.StartsWith("NT-FileSys,StartDeviceCompression[", StringComparison.Ordinal))
            {
                values["NT-FileSys,DeviceActionStatus" + tag.Substring(tag.IndexOf('['))] = "Compressing";
            }
            values[tag] = value;
            return value;
        }

        private byte[] Ftp(Dictionary<string, string> parameters, byte[] body, out int status, out string contentType)
        {
            status = 200;
            contentType = "application/json";
            string name, pwd;
            parameters.TryGetValue("pwd", out pwd);
            try
            {
                if (parameters.TryGetValue("dir", out name))
                {
                    var dir = new DirectoryInfo(Local(name));
                    if (!dir.Exists) return FtpError(out status, out contentType, FtpJsonStatus.FileNotFound, "Directory not found");
                    return Text("[" + string.Join(",", dir.GetFileSystemInfos().Select(e => string.Format(
                        "{{\"name\":\"{0}\",\"isDirectory\":{1},\"size\":{2},\"owner\":0}}", e.Name, e is DirectoryInfo ? "true" : "false",
                        e is FileInfo ? ((FileInfo)e).Length : 0))) + "]");
                }
                if (!Directory.Exists(Local(pwd))) return FtpError(out status, out contentType, FtpJsonStatus.FileNotFound, "Directory not found");
                if (parameters.TryGetValue("filename", out name))
                {
                    File.WriteAllBytes(Local(pwd + "/" + name), body);
                }
                else if (parameters.TryGetValue("mkdir", out name))
                {
                    Directory.CreateDirectory(Local(pwd + "/" + name));
                }
                else if (parameters.TryGetValue("rmdir", out name))
                {
                    Directory.Delete(Local(pwd + "/" + name));
                }
                else if (parameters.TryGetValue("del", out name))
                {
                    if (!File.Exists(Local(pwd + "/" + name))) return FtpError(out status, out contentType, FtpJsonStatus.FileNotFound, "File not found");
                    File.Delete(Local(pwd + "/" + name));
                }
                else if (parameters.TryGetValue("get", out name))
                {
                    if (!File.Exists(Local(pwd + "/" + name))) return FtpError(out status, out contentType, FtpJsonStatus.FileNotFound, "File not found");
                    contentType = "application/octet-stream";
                    return File.ReadAllBytes(Local(pwd + "/" + name));
                }
                else
                {
                    return FtpError(out status, out contentType, FtpJsonStatus.InvalidCommand, "Invalid command");
                }
                return Text("{\"status\":0,\"desc\":\"OK\"}");
            }
            catch (DirectoryNotFoundException e)
            {
                return FtpError(out status, out contentType, FtpJsonStatus.FileNotFound, e.Message);
            }
            catch (IOException e)
            {
                return FtpError(out status, out contentType, FtpJsonStatus.CommandInvalidInFolder, e.Message);
            }
        }

        private static byte[] FtpError(out int status, out string contentType, FtpJsonStatus code, string desc)
        {
            status = 550;
            contentType = "application/json";
            return Text("{\"status\":" + (int)code + ",\"desc\":\"" + desc.Replace("\\", "/").Replace("\"", "'") + "\"}");
        }

        private string Local(string devicePath)
        {
            var parts = (devicePath ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return Path.Combine(new[] { Root }.Concat(parts.Select(p => p.TrimEnd(':'))).ToArray());
        }

        private static byte[] Text(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
