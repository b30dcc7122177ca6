/*
 * Wraps a native device-iterator handle from the driver to step through devices, read the current
 * device's name and open a Device by that name, releasing the handle once on Dispose or
 * finalization.
 */
using System;

namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
	public class DeviceIterator : IDisposable
	{
		private IntPtr handle;
		private AbstractDriver drv;

		internal DeviceIterator(AbstractDriver drv, IntPtr handle)
		{
			this.drv=drv;
			this.handle=handle;
		}

		~DeviceIterator()
		{
			Dispose();
		}

		public void Dispose()
		{
			// The handle is zeroed after release, so a later call, such as the finalizer after an
			// explicit Dispose, returns here.
			if (handle==IntPtr.Zero)
				return;

			try { drv.UsbDriver.DeleteDeviceIterator(this.Handle); } catch {}

			handle=IntPtr.Zero;
		}

		internal IntPtr Handle { get { return handle; } }

		public bool MoveToNextDevice()
		{
			return drv.UsbDriver.NextDevice(this.Handle);
		}

		public String GetCurrentName()
		{
			return drv.UsbDriver.GetDeviceName(this.Handle);
		}

		public Device ConnectDevice()
		{
			String path=this.GetCurrentName();

			// The device opened is the one at the iterator's current position.
			return new Device(drv,path);
		}
	}
}
