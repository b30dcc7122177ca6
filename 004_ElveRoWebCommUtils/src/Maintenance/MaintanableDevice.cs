/*
 * Drives maintenance operations on a device over HTTP: entering maintenance mode, file access
 * through a JSON FTP endpoint, file-system compression, stopping, rebooting and polling restores.
 * Each request helper calls Authentificate first. When a service key is set and no factory reset
 * is requested, that runs a handshake once and caches the derived credentials in auth; later
 * requests send them as a cookie and, for FTP calls, as a usr query parameter. Plain tag reads and
 * writes go through GetStringResponseFor, which accepts only status 200. JSON endpoints go through
 * GetJsonResponseFor or FtpJsonResponseFor, which accept 200 and 550, and GetFile returns the raw
 * body. ResponseException, raised for a bad status or a login page, passes through; most other
 * failures become IOException, which the retrying operations turn into a prompt via
 * UserInterventionHandler.
 */
namespace ElveRo.WebCommUtils.Maintenance
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Security.Authentication;
    using System.Text;
    using System.Threading;
    using Comm;
    using Comm.HttpClient;
    using Data;
    using Data.Json;
    using Logging;

    public class MaintanableDevice : ALoggable, IMaintanableDevice
    {
        /// <summary>
        /// Creates every HTTP request sent by this class; the same instance also receives the log
        /// handler through SetLogHandler.
        /// </summary>
        private readonly IRequestFactory requestFactory;

        /// <summary>
        /// Tag endpoints ending in '?', so a "Group,Member" or "Group,Member=value" query is
        /// appended directly, e.g. READVAL + "NT-PCD,State".
        /// </summary>
        private const string WRITEVAL = "/cgi-bin/writeVal.exe?";
        private const string READVAL = "/cgi-bin/readVal.exe?";
        private const string GETVALUES = "/cgi-bin/getValues.exe?";

        /// <summary>
        /// A body containing this text is the web-server login page rather than data:
        /// ThrowIfResponseIsWebServerLogin reports it as permission denied, and SetupServiceKeyAuth
        /// then reads the handshake values from headers.
        /// </summary>
        private const string MAGIC_LOGIN_SEARCH_STRING = "login.cgi";
        /// <summary>
        /// If the handshake body contains this text, no credentials are read and service-key
        /// authentication is rejected.
        /// </summary>
        private const string MAGIC_TAG_NOT_FOUND_TAG_VALUE = "Tag not found";

        public string FtpUser { get; set; }
        public string FtpPassword { get; set; }
        public string WebServerPassword { get; set; }
        public string ServiceKey { get; set; }
        public IProgressMonitor Monitor { get; set; }
        public UserInterventionHandler UserInterventionHandler { get; set; }

        /// <summary>
        /// Credentials from SetupServiceKeyAuth; null until the first handshake and again after
        /// ForceReauthorization, so the next request repeats the handshake.
        /// </summary>
        private ServiceKeyAuth auth;
        
        /// <summary>
        /// A factory reset overrides a configured service key, so FtpUser/FtpPassword and
        /// WebServerPassword are used instead.
        /// </summary>
        private bool UseServiceKey
        {
            get { return !FactoryReset && ServiceKey != null; }
        }

        public bool FactoryReset { get; set; }

        public MaintanableDevice(IRequestFactory factory)
        {
            requestFactory = factory;
            FactoryReset = false;
        }

        public void ForceReauthorization()
        {
            auth = null;
        }

        /// <summary>
        /// Forwards the handler to the request factory too, so request-level and device-level
        /// messages reach the same log.
        /// </summary>
        public override void SetLogHandler(LogHandler logHandler)
        {
            requestFactory.SetLogHandler(logHandler);
            base.SetLogHandler(logHandler);
        }

        /// <summary>
        /// Authenticates, then loops until SaveMode reads "1" or cancelFct returns true; cancelling
        /// returns normally whether or not maintenance mode became active.
        /// </summary>
        public void EnterMaintenanceMode(Func<bool> cancelFct)
        {
            Authentificate();

            // maintenanceModeActivated records that SaveMode=1 was written; cnt counts read
            // failures after that write.
            bool maintenanceModeActivated = false;
            int cnt = 0;
            string saveMode;
            while (true)
            {
                try
                {
                    if (cancelFct != null)
                    {
                        if (cancelFct())
                        {
                            break;
                        }
                    }

                    try
                    {
                        // A "1" ends the loop; on the first pass this also skips the write when
                        // the device is already in maintenance mode.
                        saveMode = GetStringResponseFor(READVAL + "NT-Update,SaveMode");
                        if (saveMode == "1")
                        {
                            break;
                        }
                    }
                    catch (ResponseException)
                    {
                        // A ResponseException here (non-200 status or login page) is reported as
                        // unsupported firmware; being a plain Exception it leaves the loop without
                        // a retry prompt.
                        throw new Exception(
                            "The attached device's firmware is not supported. Please update the firmware with the 'Lanverex PG5® Firmware Downloader' utiliy.");
                    }
                    catch (IOException)
                    {
                        // Before the write, a read failure goes to the outer catch and its prompt.
                        // After it, failures are absorbed with 2 s pauses: cnt++ compares the old
                        // value, so failures with cnt 0 to 9 sleep and the eleventh, with cnt 10,
                        // is rethrown.
                        if (!maintenanceModeActivated || cnt++ >= 10)
                        {
                            throw;
                        }
                        Thread.Sleep(2000);
                    }

                    // After an absorbed failure this block is skipped, so the loop simply reads
                    // SaveMode again.
                    if (!maintenanceModeActivated)
                    {
                        // The write echoes a value; anything but "0" or "1" counts as refusal. The
                        // 5 s pause precedes the next SaveMode read.
                        saveMode = GetStringResponseFor(WRITEVAL + "NT-Update,SaveMode=1");
                        if (saveMode != "0" && saveMode != "1")
                        {
                            throw new Exception("Unable to put device in maintenance mode. Maybe other maintenace tool running?");
                        }
                        maintenanceModeActivated = true;
                        Thread.Sleep(5000);
                    }
                }
                catch (IOException e)
                {
                    // Without a handler this returns false and the method fails; a declined retry
                    // raises OperationCanceledException. Retrying resets cnt but keeps
                    // maintenanceModeActivated, so the write is not repeated.
                    if (!RetryOnCommError("Entering maintenace mode"))
                    {
                        throw new Exception("Unable to talk to the device.", e);
                    }
                    cnt = 0;
                }
            }
        }

        /// <summary>
        /// Only a 550 reply whose JSON status is -11 means "missing". Other 550 replies throw
        /// FtpJsonException, and statuses besides 200 and 550 already raise ResponseException
        /// inside GetJsonResponseFor.
        /// </summary>
        public bool DirectoryExists(string directory)
        {
            Authentificate();
            if (directory == "/") return true; // "/" always exists (will never be returned by a file system)
            string statusCode;
            var json = GetJsonResponseFor(@"/cgi-bin/ftp.json?dir=" + directory + GetFtpAuth(), out statusCode);
            if (statusCode == "200")
            {
                return true;
            }
            if (statusCode == "550" && (int)json["status"] == -11)
            {
                return false;
            }

            throw new FtpJsonException("Error while reading directory (" + json["desc"] + ").", statusCode, json);
        }

        /// <summary>
        /// Deletes a directory.
        /// </summary>
        /// <param name="directory">directory to be deleted including path (e.g. /pg5-down/SP4C.123.433.12/Source/Kxo)</param>
        public void DeleteDirectory(string directory)
        {
            Authentificate();
            string statusCode = null;
            string path;
            string dirName;
            SplitPath(directory, out path, out dirName);
            JsonData json = null;
            // Up to 6 attempts with a 10 s timeout each; the errors of the first five are
            // swallowed, the sixth's reaches the caller, and the final status code decides the
            // outcome.
            int attempt = 0;
            do
            {
                try
                {
                    // A reply with status 550 still breaks the loop; only thrown exceptions are
                    // retried, so a 550 reaches the status check below.
                    json = GetJsonResponseFor(@"/cgi-bin/ftp.json?rmdir=" + dirName + @"&pwd=" + path + GetFtpAuth(), out statusCode, 10000);
                    break;
                }
                catch when (attempt < 5)
                {
                }
                attempt++;
            } while (attempt < 6);
            if (statusCode != "200")
            {
                throw new FtpJsonException("Error while deleting directory (" + json["desc"] + ").", statusCode, json);
            }
        }

        /// <summary>
        /// Deletes a file.
        /// </summary>
        /// <param name="file">file to be deleted including path (e.g. /pg5-down/SP4C.123.433.12/Source/Kxo/lna_a.src)</param>
        public void DeleteFile(string file)
        {
            Authentificate();
            string path;
            string fileName;
            SplitPath(file, out path, out fileName);
            string statusCode;
            // The file name goes as del and its parent directory as pwd; a 550 reply becomes
            // FtpJsonException carrying the device's desc text.
            var json = GetJsonResponseFor(@"/cgi-bin/ftp.json?del=" + fileName + @"&pwd=" + path + GetFtpAuth(), out statusCode);
            if (statusCode != "200")
            {
                throw new FtpJsonException("Error while deleting file (" + json["desc"] + ").", statusCode, json);
            }
        }

        /// <summary>
        /// Splits a path into the path part (everything up to the last '/') and the filename/dirname part (everything after the last '/')
        /// </summary>
        /// <param name="directory">path to split</param>
        /// <param name="path">target directory</param>
        /// <param name="name">filename/dirname</param>
        private static void SplitPath(string directory, out string path, out string name)
        {
            // Trace: "/a/b.src" gives index 2, name "b.src", path "/a"; "/b.src" gives an empty
            // path. Without any '/', index is -1 and Substring(0, -1) throws
            // ArgumentOutOfRangeException, so callers must pass a path containing '/'.
            var index = directory.LastIndexOf('/');
            name = directory.Substring(index + 1);
            path = directory.Substring(0, index);
        }

        /// <summary>
        /// Enables the web interface on the device
        /// </summary>
        public void EnableWebInterface()
        {
            Authentificate();

            // Each writeVal reply echoes the stored value, so success is checked against the value
            // written: "0" for FTPRemoveDefaultUser, "1" for the two enable flags.
            if (GetStringResponseFor("/cgi-bin/writeVal.exe?CFG-FTPServer,FTPRemoveDefaultUser=0") != "0")
            {
                throw new Exception("Unable to set CFG-FTPServer,FTPRemoveDefaultUser.");
            }
            if (GetStringResponseFor("/cgi-bin/writeVal.exe?CFG-FTPServer,FTPStart=1") != "1")
            {
                throw new Exception("Unable to set CFG-FTPServer,FTPStart.");
            }
            if (GetStringResponseFor("/cgi-bin/writeVal.exe?CFG-HttpDirect,Enable=1") != "1")
            {
                throw new Exception("CFG-HttpDirect,Enable.");
            }
            // The two save commands run only after all three writes succeed; their replies are not
            // checked.
            GetStringResponseFor("/cgi-bin/writeVal.exe?NT-Config,Save+HttpDirect");
            GetStringResponseFor("/cgi-bin/writeVal.exe?NT-Config,Save+FTPServer");
        }

        public void MakeDirectory(string directory)
        {
            Authentificate();
            string path;
            string dirName;
            SplitPath(directory, out path, out dirName);
            string statusCode;
            // As in DeleteFile, the new directory's name goes as mkdir and its parent as pwd.
            var json = GetJsonResponseFor(@"/cgi-bin/ftp.json?mkdir=" + dirName + @"&pwd=" + path + GetFtpAuth(), out statusCode);
            if (statusCode != "200")
            {
                throw new FtpJsonException("Error while creating directory (" + json["desc"] + ").", statusCode, json);
            }
        }

        /// <summary>
        /// Expects a 200 reply holding a JSON array of objects. Entries missing name, isDirectory,
        /// size or owner, or holding a wrong type, are skipped silently, so a malformed listing can
        /// yield fewer entries or an empty list.
        /// </summary>
        public IEnumerable<FileSystemEntry> ReadDirectory(string directory)
        {
            Authentificate();
            string statusCode;
            var json = GetJsonResponseFor(@"/cgi-bin/ftp.json?dir=" + directory + GetFtpAuth(), out statusCode);
            if (statusCode != "200")
            {
                throw new FtpJsonException("Error while reading directory (" + json["desc"] + ").", statusCode, json);
            }

            if (!json.IsArray)
            {
                throw new ProtocolViolationException("Error while reading directory. PCD returned invalid data.");
            }
            var list = new List<FileSystemEntry>();
            for (int i = 0; i < json.Count; ++i)
            {
                var entry = json[i];
                if (!entry.IsObject || !entry.HasProperty("name") || !entry["name"].IsString || entry["name"] == null
                    || !entry.HasProperty("isDirectory") || !entry["isDirectory"].IsBoolean
                    || !entry.HasProperty("size") || !entry["size"].IsInt
                    || !entry.HasProperty("owner") || !entry["owner"].IsInt)
                {
                    continue;
                }
                // Each entry is stored with the queried directory as its location.
                list.Add(new FileSystemEntry((string)entry["name"], directory, (bool)entry["isDirectory"], (int)entry["size"], (int)entry["owner"]));
            }
            return list;
        }

        public ActionStatus GetFileSystemActionGetStatus(int fsNumber)
        {
            Authentificate();
            string result = GetStringResponseFor("/cgi-bin/readVal.exe?NT-FileSys,DeviceActionStatus[" + fsNumber + "]");
            // Matching ignores case and works by substring in the order below, with the first hit
            // winning: "Finished OK" becomes "finished ok" and gives FinishedOk. Text matching
            // none throws ProtocolViolationException.
            result = result.ToLower(CultureInfo.InvariantCulture);
            if (result.IndexOf("action not started") >= 0) return ActionStatus.NotStarted;
            if (result.IndexOf("compressing") >= 0) return ActionStatus.Compressing;
            if (result.IndexOf("formatting") >= 0) return ActionStatus.Formatting;
            if (result.IndexOf("finished ok") >= 0) return ActionStatus.FinishedOk;
            if (result.IndexOf("finished with error") >= 0) return ActionStatus.FinishedError;
            if (result.IndexOf("not executed") >= 0) return ActionStatus.NotExecuted;
            if (result.IndexOf("undefined") >= 0) return ActionStatus.Undefined;
            if (result.IndexOf("busy") >= 0) return ActionStatus.DeviceBusy;
            throw new ProtocolViolationException("Received invalid response from device.");
        }

        public void CompressFileSystem(int fsNumber, Func<bool> cancelFct)
        {
            Authentificate();

            // Waits for a non-busy file system before starting, with no limit and no cancellation
            // check.
            while (GetFileSystemActionGetStatus(fsNumber) == ActionStatus.DeviceBusy)
            {
                Thread.Sleep(2000);
            }

            // The reply to the start command is not checked; the outcome comes from the status
            // polls below.
            GetStringResponseFor(WRITEVAL + "NT-FileSys,StartDeviceCompression[" + fsNumber + "]+1");

            while (true)
            {
                if (cancelFct != null)
                {
                    if (cancelFct())
                    {
                        break;
                    }
                }

                // FinishedOk and NotExecuted end the wait; FinishedError and Undefined fail;
                // NotStarted, Compressing, Formatting and DeviceBusy keep polling every 2 s.
                // Cancelling returns normally without a result.
                var actionStatus = GetFileSystemActionGetStatus(fsNumber);
                if (actionStatus == ActionStatus.FinishedOk || actionStatus == ActionStatus.NotExecuted)
                {
                    break;
                }

                if (actionStatus == ActionStatus.FinishedError || actionStatus == ActionStatus.Undefined)
                {
                    throw new Exception("File system compression failed.");
                }
                Thread.Sleep(2000);
            }
        }

        public void Stop(Func<bool> progress)
        {
            Authentificate();
            // The STOP write must echo "0"; both STOP and HALT below count as stopped.
            if (GetStringResponseFor(WRITEVAL + "NT-PCD,State=STOP") != "0")
            {
                throw new Exception("Unable to stop device.");
            }

            while (true)
            {
                string state = GetStringResponseFor(READVAL + "NT-PCD,State");
                if (state == "STOP" || state == "HALT") break;

                // A progress returning true returns before the device reports a stopped state;
                // with a null progress the state is re-read without any pause.
                if (progress != null)
                {
                    if (progress())
                    {
                        return;
                    }
                    Thread.Sleep(500);
                }
            }
        }

        public void PutFile(Stream file, string dstPath, string fileName, Func<double, bool> progress)
        {
            Authentificate();

            string statusCode;
            // dstPath goes as pwd and fileName as filename; FtpJsonResponseFor rewinds and uploads
            // the whole stream, and a 550 reply becomes FtpJsonException with the device's desc
            // text.
            var json = FtpJsonResponseFor(@"/cgi-bin/ftp.json?pwd=" + dstPath + GetFtpAuth() + @"&filename=" + fileName, out statusCode, file, progress);
            if (statusCode != "200")
            {
                throw new FtpJsonException("Error while sending file (server error: " + json["desc"] + ").", statusCode, json);
            }
        }

        /// <summary>
        /// Builds its request directly because a 200 reply is file content, not JSON; the caller
        /// receives the body stream and must dispose it.
        /// </summary>
        public Stream GetFile(string fileName)
        {
            Authentificate();

            var request = requestFactory.CreateNewRequest();
            string path;
            string file;
            SplitPath(fileName, out path, out file);
            request.Uri = @"/cgi-bin/ftp.json?get=" + file + @"&pwd=" + path + GetFtpAuth();
            SetWebServerPassword(request);

            Log(LogMessageType.Comm, "Sending Request: {0}", HideCredentials(request.Uri));
            try
            {
                IHttpResponse response;
                Exception ex = null;
                try
                {
                    // An HttpProtocolViolationException still carries the device's response; it is
                    // kept in ex and that response is evaluated like a normal one.
                    response = request.GetResponse();
                }
                catch (HttpProtocolViolationException e)
                {
                    ex = e;
                    response = e.Response;
                }
                if (response.StatusCode == "200")
                {
                    return response.GetNewBodyStream();
                }
                // Any status besides 200 and 550 becomes ResponseException, which the outer catch
                // rethrows unchanged.
                if (response.StatusCode != "550")
                {
                    Log(LogMessageType.Error, "status != 550, {0} : {1}", response.Reason, response.StatusCode);
                    throw new ResponseException(response.Reason, response.StatusCode);
                }

                using (var outputStream = response.GetNewBodyStream())
                using (var r = new StreamReader(outputStream))
                {
                    var body = r.ReadToEnd();
                    Log(LogMessageType.Info, "Response: {0}", body);
                    try
                    {
                        // Any JSON error body is reported as an FtpJsonException; only a body that
                        // is not JSON goes to the catch below.
                        var json = JsonMapper.ToObject(body);
                        throw new FtpJsonException("Error while getting file (server error: " +
                                                   json["desc"] + ").", response.StatusCode, json);
                    }
                    catch (Exception e) when (!(e is FtpJsonException))
                    {
                        // A recorded protocol exception takes precedence over the invalid-JSON
                        // error.
                        if (ex != null)
                        {
                            throw ex;
                        }
                        // A body that is neither JSON nor covered by a recorded protocol error is
                        // checked for the login page, giving ResponseException "505"; otherwise
                        // ProtocolViolationException.
                        ThrowIfResponseIsWebServerLogin(body);
                        throw new ProtocolViolationException("Invalid JSON response from device.");
                    }
                }
            }
            catch (Exception e)
            {
                Log(LogMessageType.Error, e.Message);
                // ResponseException and FtpJsonException pass through. Everything else, including
                // the ProtocolViolationException above and a recorded
                // HttpProtocolViolationException, is wrapped in IOException.
                if (e is ResponseException || e is FtpJsonException)
                {
                    throw;
                }
                throw new IOException("A communication error occurred.", e);
            }
        }

        public void Reboot()
        {
            Authentificate();
            while (true)
            {
                try
                {
                    // The reboot write must echo "1"; another reply throws at once, while
                    // communication failures lead to the retry prompt and a repeated write.
                    if (GetStringResponseFor("/cgi-bin/writeVal.exe?NT-Update,Reboot=1") != "1")
                    {
                        throw new Exception("Unable to restart device. Maybe other maintenace tool running?");
                    }
                    break;
                }
                catch (IOException e)
                {
                    if (!RetryOnCommError("Restarting device"))
                    {
                        throw new Exception("Unable to talk to the device.", e);
                    }
                }
            }
        }

        public void RestoreEm(string fullQualifiedFileName, Func<string, bool> progress)
        {
            Authentificate();
            string statusCode;
            // Substring(1) drops the first character, e.g. "/f.bak" is sent as "f.bak"; the reply
            // and status code are not evaluated, and PostRestoreEm polls the restore status.
            GetJsonResponseFor(WRITEVAL + "NT-Update,Restore=" + fullQualifiedFileName.Substring(1), out statusCode);
        }

        public void PostRestoreEm(Func<string, bool> progress)
        {
            // Waits 2 s, then polls while the JSON status is 1; Authentificate inside the loop
            // repeats the handshake only if auth was cleared meanwhile.
            Thread.Sleep(2000);
            string statusCode;
            JsonData json;
            int status;
            do
            {
                Authentificate();
                json = GetJsonResponseFor(READVAL + "NT-Update,Restore", out statusCode);
                status = (int)json["status"];

                string msg = null;
                if (json.HasProperty("msg"))
                {
                    msg = (string)json["msg"];
                }

                // progress receives the optional msg, null when absent; returning true abandons
                // polling without checking the outcome. With a null progress the status is re-read
                // without pause.
                if (status == 1 && progress != null)
                {
                    if (progress(msg))
                    {
                        return;
                    }
                    Thread.Sleep(500);
                }
            } while (status == 1);

            // Statuses 0 and 2 count as success; any other value throws with the device's
            // errorcode.
            switch (status)
            {
                case 0:
                case 2:
                    return;
                default:
                    throw new Exception("Error while restoring file. " + json["errorcode"]);
            }
        }


        public void RestorePcd(string fullQualifiedFileName, Func<string, bool> progress)
        {
            Authentificate();
            // As in RestoreEm, the first character is dropped and the reply is not checked;
            // PostRestorePcd reads the progress.
            GetStringResponseFor(WRITEVAL + "NT-PCD,Restore=" + fullQualifiedFileName.Substring(1));
        }

        public void PostRestorePcd(Func<string, bool> progress)
        {
            Thread.Sleep(2000);
            // busy and err start at -1 and keep their last value when a reply has fewer fields.
            int busy = -1, err = -1;
            string info = null;
            int status;
            do
            {
                Authentificate();
                var resp = GetStringResponseFor(READVAL + "NT-PCD,Restore");
                Log(LogMessageType.Debug, "NT-PCD,Restore: {0}", resp);
                // The reply is status,busy,err,info separated by commas: "1,3,0" gives status 1,
                // busy 3, err 0 and leaves info unchanged. int.Parse throws FormatException on a
                // non-numeric status; unparsable busy or err become 0.
                var parts = resp.Split(',');
                status = int.Parse(parts[0]);
                if (parts.Length > 1 && !int.TryParse(parts[1], out busy)) busy = 0;
                if (parts.Length > 2 && !int.TryParse(parts[2], out err)) err = 0;
                if (parts.Length > 3) info = parts[3];

                if (status == 1 && progress != null)
                {
                    var message = RestoreStatus.FormatBusy(busy, err);
                    if (progress(message))
                    {
                        return;
                    }
                    Thread.Sleep(500);
                }
            } while (status == 1);
            // The final state is reported once more after polling; that callback's return value is
            // ignored.
            if (progress != null)
            {
                progress(RestoreStatus.Format(status, busy, err, info));
            }

            // Only negative statuses fail; 0 and positive values other than 1 return normally.
            if (status < 0)
            {
                throw new Exception("Error while restoring file. " + RestoreStatus.Format(status, busy, err, info));
            }
        }

        /// <summary>
        /// Joins the tags with '&amp;' into one request and splits the reply on '&amp;': tags "A,x"
        /// and "B,y" request GETVALUES + "A,x&amp;B,y", and a reply "1&amp;2" gives ["1", "2"]. An
        /// empty tags array throws ArgumentException.
        /// </summary>
        public string[] GetValues(params string[] tags)
        {
            if (tags.Length == 0)
            {
                throw new ArgumentException("At least one tag is required");
            }

            var requestUri = new StringBuilder(GETVALUES);
            requestUri.Append(string.Join("&", tags));
            var response = GetStringResponseFor(requestUri.ToString());
            return response.Split('&');
        }

        /// <summary>
        /// Builds the "&amp;usr=user,password" query parameter, with the service-key credentials
        /// when UseServiceKey holds and FtpUser/FtpPassword otherwise.
        /// </summary>
        private string GetFtpAuth()
        {
            if (UseServiceKey)
            {
                if (auth == null)
                {
                    return "&usr=root,rootpasswd";
                }

                return "&usr=" + auth.User + "," + auth.Password;
            }
            else
            {
                return "&usr=" + FtpUser + "," + FtpPassword;
            }    
        }

        /// <summary>
        /// Masks only the usr value and keeps the rest: "?dir=/x&amp;usr=a,b&amp;filename=f"
        /// becomes "?dir=/x&amp;usr=***&amp;filename=f"; with no later '&amp;' the tail is cut
        /// after "***".
        /// </summary>
        private static string HideCredentials(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return uri;
            }
            var index = uri.IndexOf("&usr=", StringComparison.Ordinal);
            if (index < 0)
            {
                return uri;
            }
            var end = uri.IndexOf('&', index + 1);
            return uri.Substring(0, index) + "&usr=***" + (end < 0 ? string.Empty : uri.Substring(end));
        }

        private JsonData FtpJsonResponseFor(string request, out string statusCode, Stream file, Func<double, bool> uploadProgr)
        {
            try
            {
                Authentificate();
                var r = requestFactory.CreateNewRequest();
                SetWebServerPassword(r);
                // The whole source is copied into memory from its start, so file must be seekable
                // and is read completely whatever its position; the copy is rewound before
                // sending.
                r.Body = new MemoryStream();
                file.Seek(0, SeekOrigin.Begin);
                file.CopyTo(r.Body);
                r.Body.Seek(0, SeekOrigin.Begin);
                r.Method = "POST";
                r.Headers.Add("Content-Type", "application/binary");
                if (uploadProgr != null)
                {
                    // Each upload progress value is passed on, and a callback returning true
                    // cancels the request.
                    r.UploadProgress +=
                        (s, p) =>
                        {
                            if (uploadProgr(p))
                            {
                                r.Cancel();
                            }
                        };
                }
                return GetGetJsonResponse(r, request, out statusCode);
            }
            catch (Exception e)
            {
                // ResponseException and FtpJsonException pass through; other failures, including
                // handshake errors from Authentificate, become IOException.
                Log(LogMessageType.Error, e.Message);
                if (e is ResponseException || e is FtpJsonException)
                {
                    throw;
                }
                throw new IOException("A communication error occurred.", e);
            }
        }

        private JsonData GetJsonResponseFor(string request, out string statusCode)
        {
            return GetJsonResponseFor(request, out statusCode, -1);
        }

        private JsonData GetJsonResponseFor(string request, out string statusCode, int timeout)
        {
            try
            {
                Authentificate();
                // A timeout of 0 or less uses the factory's default request, and the two-argument
                // overload passes -1. Only ResponseException passes the catch;
                // ProtocolViolationException and AuthenticationException are wrapped in
                // IOException.
                var r = timeout > 0 ? requestFactory.CreateNewRequest(timeout) : requestFactory.CreateNewRequest();
                SetWebServerPassword(r);
                return GetGetJsonResponse(r, request, out statusCode);
            }
            catch (Exception e)
            {
                Log(LogMessageType.Error, e.Message);
                if (e is ResponseException)
                {
                    throw;
                }
                throw new IOException("A communication error occurred.", e);
            }
        }

        /// <summary>
        /// Accepts status 200 and 550 and returns the parsed body; statusCode is assigned only for
        /// those two, so callers can tell success from a device-side FTP error.
        /// </summary>
        private JsonData GetGetJsonResponse(IHttpRequest r, string request, out string statusCode)
        {
            r.Uri = request;
            Log(LogMessageType.Comm, "Sending Request: {0}", HideCredentials(request));
            IHttpResponse response;
            Exception ex = null;
            try
            {
                response = r.GetResponse();
            }
            catch (HttpProtocolViolationException e)
            {
                ex = e;
                response = e.Response;
            }

            if (response.StatusCode != "200" && response.StatusCode != "550")
            {
                Log(LogMessageType.Error, "status != 550 or 200, {0} : {1}", response.Reason, response.StatusCode);
                throw new ResponseException(response.Reason, response.StatusCode);
            }

            statusCode = response.StatusCode;
            using (var outputStream = response.GetNewBodyStream())
            using (var reader = new StreamReader(outputStream))
            {
                var body = reader.ReadToEnd();
                Log(LogMessageType.Info, "Response: {0}", body);
                try
                {
                    var json = JsonMapper.ToObject(body);
                    return json;
                }
                catch
                {
                    // For an unparsable body, a recorded HttpProtocolViolationException takes
                    // precedence, then the login page check, then ProtocolViolationException.
                    if (ex != null)
                    {
                        throw ex;
                    }
                    ThrowIfResponseIsWebServerLogin(body);
                    throw new ProtocolViolationException("Invalid JSON response from device.");
                }
            }
        }

        private static void ThrowIfResponseIsWebServerLogin(string json)
        {
            if (json.Contains(MAGIC_LOGIN_SEARCH_STRING) || json.Contains("PCD Web-Server Login"))
            {
                // The code "505" becomes ResponseCode, and every helper rethrows ResponseException
                // unchanged, so callers see a permission error rather than IOException.
                throw new ResponseException("Permission denied", "505");
            }
        }

        /// <summary>
        /// Accepts only status 200 and returns the raw body. Unlike the JSON path, an
        /// HttpProtocolViolationException is not unpacked and ends up wrapped in IOException;
        /// ResponseException, including a detected login page, and AuthenticationException from the
        /// handshake pass through.
        /// </summary>
        private string GetStringResponseFor(string request)
        {
            try
            {
                Authentificate();
                var r = requestFactory.CreateNewRequest();
                r.Uri = request;
                SetWebServerPassword(r);

                Log(LogMessageType.Info, "Sending Request: {0}", request);
                var response = r.GetResponse();
                if (response.StatusCode != "200")
                {
                    Log(LogMessageType.Error, "status != 200, {0} : {1}", response.Reason, response.StatusCode);
                    throw new ResponseException(response.Reason, response.StatusCode);
                }

                using (var outputStream = response.GetNewBodyStream())
                using (var reader = new StreamReader(outputStream))
                {
                    var body = reader.ReadToEnd();

                    Log(LogMessageType.Info, "Response: {0}", body);
                    ThrowIfResponseIsWebServerLogin(body);

                    return body;
                }
            }
            catch (Exception e)
            {
                Log(LogMessageType.Error, e.Message);

                if (e.InnerException != null)
                {
                    Log(LogMessageType.Error, " -> {0}", e.InnerException.Message);
                }

                if (e is ResponseException || e is AuthenticationException)
                {
                    throw;
                }
                throw new IOException("A communication error occured.", e);
            }
        }

        private void Authentificate()
        {
            // Runs the handshake lazily, once per cached auth; it does nothing when a factory
            // reset is set or no service key is configured.
            if (UseServiceKey && auth == null)
            {
                SetupServiceKeyAuth();
            } 
        }

        /// <summary>
        /// Reads auth.Password when UseServiceKey holds, so Authentificate must run first; every
        /// caller authenticates before building its request. Otherwise the cookie is sent only for
        /// a non-blank WebServerPassword.
        /// </summary>
        private void SetWebServerPassword(IHttpRequest r)
        {
            r.Headers.Add("User-Agent", "Lanverex.Net/2.1");
            if (UseServiceKey)
            {
                r.Headers.Add("Cookie", "pwd=" + auth.Password);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(WebServerPassword)) r.Headers.Add("Cookie", "pwd=" + WebServerPassword);
            }
        }

        /// <summary>
        /// Runs outside the request helpers' catch blocks. Reached through a public method's own
        /// Authentificate call, its exceptions propagate unwrapped; inside GetStringResponseFor, an
        /// AuthenticationException passes and a ProtocolViolationException becomes IOException.
        /// </summary>
        private void SetupServiceKeyAuth()
        {
            const string requestUrl = GETVALUES + "SYS-Cpu,SerialNumber&CFG-PCDAuth,Salt&SYS-PCDAuth,Time";
            var r = requestFactory.CreateNewRequest();
            r.Headers.Add("Cookie", "pwd=$.Lanverex");
            r.Headers.Add("User-Agent", "Lanverex.Net/2.1");
            r.Uri = requestUrl;
            // EndGetResponse right after BeginGetResponse waits for the reply synchronously.
            var ar = r.BeginGetResponse(null, null);
            var res = r.EndGetResponse(ar);
            if (res.StatusCode != "200")
            {
                throw new ProtocolViolationException(
                    string.Format("Invalid response from PCD (status code = {0}).", res.StatusCode));
            }

            string responseText;
            using (var outputStream = res.GetNewBodyStream())
            using (var reader = new StreamReader(outputStream))
            {
                responseText = reader.ReadToEnd();
            }
            string salt = null, time = null, serialnumber = null;

            // A login page carries the values in the X-Serial, X-Salt and X-Time headers.
            // Otherwise the body holds them '&'-separated in request order, e.g. "s&salt&t"; a
            // tag-not-found body leaves all three null.
            if (responseText.Contains(MAGIC_LOGIN_SEARCH_STRING))
            {
                serialnumber = res.Headers["X-Serial"];
                salt = res.Headers["X-Salt"];
                time = res.Headers["X-Time"];
            }
            else if (!responseText.Contains(MAGIC_TAG_NOT_FOUND_TAG_VALUE))
            {
                var tags = responseText.Split('&');
                serialnumber = tags[0];
                salt = tags[1];
                time = tags[2];
            }

            // Serial number and time must be non-empty; the salt may be empty but not null.
            if (string.IsNullOrEmpty(serialnumber) || string.IsNullOrEmpty(time) || salt == null)
            {
                throw new AuthenticationException("Authentification by service key no supported.");
            }

            auth = new ServiceKeyAuth(ServiceKey, serialnumber, salt, time);
        }

        /// <summary>
        /// Three outcomes: false when no handler is set, true when the handler returns true,
        /// otherwise OperationCanceledException, so a declined retry cancels instead of reporting
        /// the communication error.
        /// </summary>
        private bool RetryOnCommError(string failedActivity)
        {
            var userInterventionHandler = UserInterventionHandler;
            if (userInterventionHandler == null)
            {
                return false;
            }

            var response = userInterventionHandler("A communication error occured (" + failedActivity + ").\nWould you like to retry", MessageType.Retry);
            if (response == true)
            {
                return true;
            }

            throw new OperationCanceledException();
        }
    }
}
