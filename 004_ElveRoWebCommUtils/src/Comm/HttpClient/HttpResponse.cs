/*
 * Parses an HTTP/1.x response from byte blocks passed to ProcessData in arrival order. It works as
 * a state machine whose State moves from ReceivingStatusLine through ReceivingHeader and
 * ReceivingBody (plus ReceivingFooter for chunked bodies) to Done or Error, raising StateChanged
 * at each step. Bytes outside the body are collected into LF-ended lines and handed to the parser
 * for the current state. Body bytes are copied into a buffer that GetNewBodyStream snapshots under
 * the same lock. The caller must call HandleEndOfData when the connection ends: it completes a
 * body read until close, and otherwise records an error unless AllowStatusLineOnlyResponse accepts
 * the response.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace ElveRo.WebCommUtils.Comm.HttpClient {
   /// <summary>
   /// Incremental HTTP/1.x response parser. Data is fed in as it arrives; the body is delimited by
   /// Content-Length, by chunked transfer coding (with footers) or by the end of the connection.
   /// </summary>
   public class HttpResponse : IHttpResponse {
      /// <summary>
      /// Written by ProcessData and copied by GetNewBodyStream, both under a lock on this stream,
      /// so a copy never overlaps a write.
      /// </summary>
      private readonly MemoryStream body = new MemoryStream();
      /// <summary>
      /// Holds the unfinished current line, which may span several ProcessData calls; each byte
      /// becomes one char with the same value.
      /// </summary>
      private readonly StringBuilder line = new StringBuilder();
      private bool started;
      private bool chunked;
      /// <summary>
      /// Used only when chunked: SizeLine expects a hex size line, ChunkData copies data bytes,
      /// EndOfDataLine expects the empty line after the data, and Footer follows the zero-size
      /// chunk.
      /// </summary>
      private ChunkState chunkState;
      /// <summary>
      /// Bytes left of the Content-Length body or of the current chunk; -1 reads until close.
      /// </summary>
      private long remaining = -1;

      public event ResponseStateChangedHandler StateChanged;

      public ResponseState State { get; private set; }
      public Exception Error { get; private set; }
      public Version Version { get; private set; }
      public string StatusCode { get; private set; }
      public string Reason { get; private set; }
      public bool KeepAlive { get; private set; }
      public WebHeaderCollection Headers { get; private set; }
      public WebHeaderCollection Footers { get; private set; }
      public bool AllowStatusLineOnlyResponse { get; set; }
      public bool IsResponseToHeadRequest { get; set; }

      public HttpResponse() {
         Headers = new WebHeaderCollection();
         Footers = new WebHeaderCollection();
         State = ResponseState.ReceivingStatusLine;
      }

      public Stream GetNewBodyStream() {
         lock (body) {
            return new MemoryStream(body.ToArray(), false);
         }
      }

      public void ProcessData(byte[] data, int length) {
         if (!started) {
            started = true;
            Fire(ResponseState.ReceivingStatusLine);
         }
         int i = 0;
         // The loop stops at Done or Error, so any bytes in this block after the end of the
         // response are not consumed.
         while (i < length && State != ResponseState.Done && State != ResponseState.Error) {
            if (State == ResponseState.ReceivingBody && (!chunked || chunkState == ChunkState.ChunkData)) {
               // Example: with Content-Length 10 and blocks of 6 and 8 bytes, the first block
               // copies 6 (remaining 4). The second copies 4 and finishes, leaving its last 4
               // bytes unread. With remaining -1 the whole rest of the block is taken.
               int n = remaining < 0 ? length - i : (int)Math.Min(remaining, length - i);
               lock (body) {
                  body.Write(data, i, n);
               }
               i += n;
               // A remaining of -1 never reaches zero here, so a read-until-close body ends only
               // in HandleEndOfData.
               if (remaining > 0 && (remaining -= n) == 0) {
                  if (chunked) {
                     chunkState = ChunkState.EndOfDataLine;
                  } else {
                     Finish();
                  }
               }
            } else if (data[i] == '\n') {
               i++;
               // Lines end at LF and trailing CRs are dropped, so lines ending in a bare LF are
               // accepted too.
               string l = line.ToString().TrimEnd('\r');
               line.Length = 0;
               ProcessLine(l);
            } else {
               line.Append((char)data[i++]);
            }
         }
      }

      public void HandleEndOfData(string why, Exception cause = null) {
         if (State == ResponseState.Done || State == ResponseState.Error) {
            return;
         }
         // Only a body with neither Content-Length nor chunking ends properly when the connection
         // closes.
         if (State == ResponseState.ReceivingBody && !chunked && remaining < 0) {
            Finish();
         } else if (State == ResponseState.ReceivingHeader && AllowStatusLineOnlyResponse && Headers.Count == 0 && line.Length == 0) {
            Finish();
         } else if (StatusCode != null) {
            Fail(new HttpProtocolViolationException("Response incomplete: " + why, this));
         } else {
            Fail(new IOException("No response received: " + why, cause));
         }
      }

      private void ProcessLine(string l) {
         switch (State) {
            case ResponseState.ReceivingStatusLine:
               ParseStatusLine(l);
               break;
            case ResponseState.ReceivingHeader:
               if (l.Length == 0) {
                  EndOfHeader();
               } else {
                  AddField(Headers, l);
               }
               break;
            case ResponseState.ReceivingFooter:
               if (l.Length == 0) {
                  Finish();
               } else {
                  AddField(Footers, l);
               }
               break;
            case ResponseState.ReceivingBody:
               // After a chunk's data the next line must be empty. Fail sets Error, which stops
               // the ProcessData loop.
               if (chunkState == ChunkState.EndOfDataLine) {
                  if (l.Length != 0) {
                     Fail(new HttpProtocolViolationException("Chunk not followed by CRLF.", this));
                  }
                  chunkState = ChunkState.SizeLine;
                  break;
               }
               // Chunk extensions after ';' are ignored: "1a;x=y" gives 26 data bytes.
               // AllowHexSpecifier takes no sign, prefix or spaces, hence the Trim; a size too
               // large for long fails to parse.
               int ext = l.IndexOf(';');
               long size;
               if (!long.TryParse((ext < 0 ? l : l.Substring(0, ext)).Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out size)) {
                  Fail(new HttpProtocolViolationException("Invalid chunk size: " + l, this));
               } else if (size == 0) {
                  chunkState = ChunkState.Footer;
                  Fire(ResponseState.ReceivingFooter);
               } else {
                  remaining = size;
                  chunkState = ChunkState.ChunkData;
               }
               break;
         }
      }

      private void ParseStatusLine(string l) {
         // Splitting into at most three parts keeps spaces in the reason: "HTTP/1.1 404 Not Found"
         // gives version 1.1, code "404" and reason "Not Found". Version.TryParse needs
         // major.minor, so "HTTP/1" is rejected.
         string[] parts = l.Split(new[] { ' ' }, 3);
         Version version;
         int code;
         if (parts.Length < 2 || !parts[0].StartsWith("HTTP/") || !Version.TryParse(parts[0].Substring(5), out version)
             || parts[1].Length != 3 || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out code)) {
            // StatusCode stays null here, which makes HandleEndOfData treat the response as never
            // received.
            Fail(new ProtocolViolationException("Invalid status line: " + l));
            return;
         }
         Version = version;
         StatusCode = parts[1];
         Reason = parts.Length > 2 ? parts[2] : "";
         Fire(ResponseState.ReceivedStatusLine);
         Fire(ResponseState.ReceivingHeader);
      }

      private void AddField(WebHeaderCollection fields, string l) {
         int colon = l.IndexOf(':');
         if (colon <= 0) {
            Fail(new HttpProtocolViolationException("Invalid header line: " + l, this));
            return;
         }
         // WebHeaderCollection joins repeated names into one comma-separated value.
         fields.Add(l.Substring(0, colon).Trim(), l.Substring(colon + 1).Trim());
      }

      private void EndOfHeader() {
         string connection = (Headers[HttpResponseHeader.Connection] ?? "").ToLowerInvariant();
         // HTTP/1.1 and later keep the connection unless Connection contains "close"; older
         // versions keep it only when it contains "keep-alive".
         KeepAlive = Version >= HttpVersion.Version11 ? !connection.Contains("close") : connection.Contains("keep-alive");

         // These responses end at the blank line whatever their headers say, including any 1xx
         // response.
         if (IsResponseToHeadRequest || StatusCode[0] == '1' || StatusCode == "204" || StatusCode == "304") {
            Finish();
            return;
         }
         string length = Headers[HttpResponseHeader.ContentLength];
         // When chunked, Content-Length is ignored and not even validated.
         chunked = (Headers[HttpResponseHeader.TransferEncoding] ?? "").ToLowerInvariant().Contains("chunked");
         if (!chunked && length != null
             && (!long.TryParse(length.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out remaining))) {
            Fail(new HttpProtocolViolationException("Invalid Content-Length: " + length, this));
            return;
         }
         if (!chunked && length == null) {
            remaining = -1;
         }
         chunkState = ChunkState.SizeLine;
         Fire(ResponseState.ReceivingBody);
         if (!chunked && remaining == 0) {
            Finish();
         }
      }

      private void Finish() {
         Fire(ResponseState.Done);
      }

      /// <summary>
      /// Only the first error is kept, but every call fires Error again.
      /// </summary>
      private void Fail(Exception e) {
         if (Error == null) {
            Error = e;
         }
         Fire(ResponseState.Error);
      }

      /// <summary>
      /// State is set before the handlers run, so they see the new value. The handlers run
      /// synchronously on the thread calling ProcessData or HandleEndOfData.
      /// </summary>
      private void Fire(ResponseState state) {
         State = state;
         ResponseStateChangedHandler h = StateChanged;
         if (h != null) {
            h(this, state);
         }
      }
   }
}
