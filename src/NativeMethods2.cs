using System;
using System.Runtime.InteropServices;

/// <summary>
/// The Windows MIDI input API (winmm.dll) behind MixerEventSource.
/// </summary>
internal static class NativeMethods2
{
	/// <summary>
	/// The callback function that OpenDevice hands to the driver (CALLBACK_FUNCTION).
	/// </summary>
	public delegate void NativeCallback(IntPtr connection, NativeMessage eventId, IntPtr instance, IntPtr wParam, IntPtr lParam);

	/// <summary>
	/// The MIDI input messages that reach the callback.
	/// </summary>
	public enum NativeMessage
	{
		Data = 0x3C3,
		Error = 0x3C5,
	}

	[DllImport("winmm.dll", EntryPoint = "midiInOpen")]
	public static extern NativeStatus OpenDevice(out IntPtr handle, IntPtr deviceId, NativeCallback callback, IntPtr instance, int flags);

	[DllImport("winmm.dll", EntryPoint = "midiInStart")]
	public static extern NativeStatus StartDevice(IntPtr handle);

	[DllImport("winmm.dll", EntryPoint = "midiInStop")]
	public static extern NativeStatus StopDevice(IntPtr handle);

	[DllImport("winmm.dll", EntryPoint = "midiInReset")]
	public static extern NativeStatus ResetDevice(IntPtr handle);

	[DllImport("winmm.dll", EntryPoint = "midiInClose")]
	public static extern NativeStatus CloseDevice(IntPtr handle);

	[DllImport("winmm.dll", EntryPoint = "midiInGetNumDevs")]
	public static extern int GetDeviceCount();

	[DllImport("winmm.dll", EntryPoint = "midiInGetDevCapsW", CharSet = CharSet.Unicode)]
	public static extern NativeStatus GetDeviceCaps(IntPtr deviceId, out DeviceCaps caps, int size);
}

/// <summary>
/// A MIDI input device's capabilities (MIDIINCAPSW).
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct DeviceCaps
{
	public short ManufacturerId;
	public short ProductId;
	public int DriverVersion;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string ProductName;
	public int Support;
}

/// <summary>
/// The two parameters of a MIDI input message: the message and its time stamp in milliseconds.
/// </summary>
internal sealed class DeviceMessageArgs : EventArgs
{
	public DeviceMessageArgs(int message, int timestamp)
	{
		Message = message;
		Timestamp = timestamp;
	}

	public int Message { get; private set; }

	public int Timestamp { get; private set; }
}
