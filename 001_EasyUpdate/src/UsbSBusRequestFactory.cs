using System;
using System.IO;
using System.Threading.Tasks;
using ElveRo.WebCommUtils.Comm.HttpClient;
using ElveRo.WebCommUtils.Comm.HttpClient.PacketStreams;
using ElveRo.WebCommUtils.Comm.UsbDriver;
using ElveRo.WebCommUtils.Logging;
using ElveRo.WebCommUtils.Maintenance;

namespace EasyUpdate
{
  /// <summary>
  /// Makes each HTTP request to the one USB-attached xx7 controller over a PacketBasedWebServerStream; the device is
  /// found and its Xx7UsbPacketConnection opened with the first request and kept for all others.
  /// </summary>
  public class UsbSBusRequestFactory : ALoggable, IRequestFactory
  {
    private Xx7UsbPacketConnection connection;

    public IHttpRequest CreateNewRequest(int timeout)
    {
      var r = CreateNewRequest();
      r.Timeout = timeout;
      return r;
    }

    public IHttpRequest CreateNewRequest()
    {
      if (connection == null)
      {
        var finder = new DeviceFinder();
        finder.SetLogHandler(GetLogHandler());
        var devices = finder.FindDevices(QueryOptions.VendorId | QueryOptions.DevicePath);
        if (devices.Count != 1)
        {
          foreach (var d in devices)
            d.Dispose();
          throw new IOException(devices.Count + " USB devices found, one expected.");
        }
        connection = new Xx7UsbPacketConnection(devices[0]);
        connection.SetLogHandler(GetLogHandler());
      }

      connection.StartNewRequest();
      var stream = new UsbStream(connection);
      var request = new HttpRequest { ServerStream = stream };
      request.SetLogHandler(GetLogHandler());
      var done = false;
      request.StateChanged += (sender, state) =>
      {
        // The last packet carries the end-of-request flag, so it goes out once the whole request is written.
        if (state == RequestState.ReceivingResponse)
          stream.RequestComplete();
        else if (state == RequestState.Done)
          done = true;
        // The stream is closed after Done, which is reported as an Error too; the device has answered then.
        else if (state == RequestState.Error && !done)
          connection.SendAbort();
      };
      return request;
    }

    /// <summary>
    /// HttpRequest starts reading the response before it writes the header and body. The base Stream's BeginRead
    /// and BeginWrite share one lock, so the pending read would block every write; here each runs on its own task.
    /// </summary>
    private class UsbStream : PacketBasedWebServerStream
    {
      public UsbStream(IPacketConnection connection) : base(connection)
      {
      }

      public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
      {
        return Run(Task.Factory.StartNew(s => Read(buffer, offset, count), state), callback);
      }

      public override int EndRead(IAsyncResult asyncResult)
      {
        return ((Task<int>)asyncResult).GetAwaiter().GetResult();
      }

      public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
      {
        return Run(Task.Factory.StartNew(s => Write(buffer, offset, count), state), callback);
      }

      public override void EndWrite(IAsyncResult asyncResult)
      {
        ((Task)asyncResult).GetAwaiter().GetResult();
      }

      private static T Run<T>(T task, AsyncCallback callback) where T : Task
      {
        if (callback != null)
          task.ContinueWith(t => callback(t));
        return task;
      }
    }
  }
}
