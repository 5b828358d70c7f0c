/*
 * Opens a native device by id, receives its messages through a callback and raises them as two
 * .NET events, one for completed data buffers and one for errors. Handlers are added and removed
 * through compare-and-swap retry loops, so the callback thread and other threads can change the
 * handler lists at the same time. Start, Stop and Reset pass the native result for the open handle
 * to NativeException.Check; Dispose, Close or the finalizer close the handle once.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed class MixerEventSource : IDisposable
{
	private bool disposed;
	/// <summary>
	/// Held in a field so the delegate handed to native code stays reachable while the device is
	/// open; otherwise the garbage collector could reclaim it while native code still calls it.
	/// </summary>
	private NativeMethods2.NativeCallback callback;
	private EventHandler<DeviceMessageArgs> bufferCompleted;
	private EventHandler<DeviceMessageArgs> messageReceived;

	private IntPtr handle = IntPtr.Zero;

	public MixerEventSource(int deviceId)
	{
		callback = new NativeMethods2.NativeCallback(this.OnNativeMessage);
		// The callback is wired up at open time, so messages may arrive before any handler is
		// added; those are dropped because the handler list is null.
		NativeException.Check(NativeMethods2.OpenDevice(out handle, (IntPtr) deviceId, callback, IntPtr.Zero, 196608), ResourceLookup.GetString(1992802311));
	}

	public void AddBufferCompleted(EventHandler<DeviceMessageArgs> e)
	{
		EventHandler<DeviceMessageArgs> handler = bufferCompleted;
		EventHandler<DeviceMessageArgs> handler2;
		do
		{
			// Snapshot the current list, build a new combined delegate, and publish it only if the
			// field still holds the snapshot; if another thread changed it meanwhile, retry with
			// the newer value.
			handler2 = handler;
			EventHandler<DeviceMessageArgs> handler3 = (EventHandler<DeviceMessageArgs>) Delegate.Combine(handler2, e);
			handler = Interlocked.CompareExchange(ref bufferCompleted, handler3, handler2);
		}
		while (handler != handler2);
	}

	public void RemoveBufferCompleted(EventHandler<DeviceMessageArgs> e)
	{
		EventHandler<DeviceMessageArgs> handler = bufferCompleted;
		EventHandler<DeviceMessageArgs> handler2;
		do
		{
			handler2 = handler;
			// Same retry loop as adding; removing a handler that was never added leaves the list
			// unchanged.
			EventHandler<DeviceMessageArgs> handler3 = (EventHandler<DeviceMessageArgs>) Delegate.Remove(handler2, e);
			handler = Interlocked.CompareExchange(ref bufferCompleted, handler3, handler2);
		}
		while (handler != handler2);
	}

	public void AddMessageReceived(EventHandler<DeviceMessageArgs> e)
	{
		EventHandler<DeviceMessageArgs> handler = messageReceived;
		EventHandler<DeviceMessageArgs> handler2;
		do
		{
			handler2 = handler;
			EventHandler<DeviceMessageArgs> handler3 = (EventHandler<DeviceMessageArgs>) Delegate.Combine(handler2, e);
			handler = Interlocked.CompareExchange(ref messageReceived, handler3, handler2);
		}
		while (handler != handler2);
	}

	public void RemoveMessageReceived(EventHandler<DeviceMessageArgs> e)
	{
		EventHandler<DeviceMessageArgs> handler = messageReceived;
		EventHandler<DeviceMessageArgs> handler2;
		do
		{
			handler2 = handler;
			EventHandler<DeviceMessageArgs> handler3 = (EventHandler<DeviceMessageArgs>) Delegate.Remove(handler2, e);
			handler = Interlocked.CompareExchange(ref messageReceived, handler3, handler2);
		}
		while (handler != handler2);
	}

	public static Int32 GetDeviceCount()
	{
		return NativeMethods2.GetDeviceCount();
	}

	public void Close()
	{
		Dispose();
	}

	public void Dispose()
	{
		// Keeps the callback reachable at least up to this point, while the handle is still open.
		GC.KeepAlive(callback);
		ReleaseHandle(true);
		GC.SuppressFinalize(this);
	}

	public void Start()
	{
		NativeException.Check(NativeMethods2.StartDevice(handle), ResourceLookup.GetString(1992802548));
	}

	public void Stop()
	{
		NativeException.Check(NativeMethods2.StopDevice(handle), ResourceLookup.GetString(1992802538));
	}

	public void Reset()
	{
		NativeException.Check(NativeMethods2.ResetDevice(handle), ResourceLookup.GetString(1992802523));
	}

	/// <summary>
	/// Runs on whichever thread the native layer calls from. Only Data and Error messages reach
	/// handlers; others are ignored. Each handler list is read once, so a handler removed on
	/// another thread meanwhile cannot leave it null between the check and the call.
	/// </summary>
	private void OnNativeMessage(IntPtr connection, NativeMethods2.NativeMessage eventId, IntPtr instance, IntPtr wParam, IntPtr lParam)
	{
		EventHandler<DeviceMessageArgs> handler;
		switch (eventId)
		{
			case NativeMethods2.NativeMessage.Data:
				handler = bufferCompleted;
				if (handler != null)
				{
					handler.Invoke(this, new DeviceMessageArgs(wParam.ToInt32(), lParam.ToInt32()));
				}
				break;

			case NativeMethods2.NativeMessage.Error:
				handler = messageReceived;
				if (handler != null)
				{
					handler.Invoke(this, new DeviceMessageArgs(wParam.ToInt32(), lParam.ToInt32()));
				}
				break;
		}
	}

	public static DeviceCaps GetDeviceCapabilities(Int32 deviceId)
	{
		DeviceCaps caps = new DeviceCaps();

		// The struct size is passed so the native call knows how much it may fill.
		Int32 size = Marshal.SizeOf(caps);

		NativeException.Check(NativeMethods2.GetDeviceCaps((IntPtr) deviceId, out caps, size), ResourceLookup.GetString(1992802505));

		return caps;
	}

	protected
		void ReleaseHandle(bool disposing)
	{
		// The disposed flag makes closing happen once, whichever of Dispose or the finalizer runs
		// first; later calls do nothing.
		if (!disposed)
		{
			NativeMethods2.CloseDevice(handle);
		}

		disposed = true;
	}

	~MixerEventSource()
	{
		ReleaseHandle(false);
	}
}
