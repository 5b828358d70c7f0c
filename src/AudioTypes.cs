/*
 * Declares the fade-curve and window-shape enumerations, plus the value types and delegates used
 * to exchange audio data with native code. The structs with sequential layout and 4-byte packing
 * keep their declared field order and alignment, so they can match native structures field for
 * field.
 */
using System;
using System.Runtime.InteropServices;

internal enum FadeCurve
{
    Linear = 0,
    Concave = 1,
    Convex = 2,
    Switch = 3,
}

internal enum WindowShape
{
    Linear = 0,
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal struct Dimensions
{
    public uint Width;
    public uint Height;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal struct AsioCallbacks
{
    /// <summary>
    /// Each field is a delegate that is marshalled as a cdecl function pointer. The native side can
    /// call it only while the managed delegate object stays reachable.
    /// </summary>
    public AsioCallbacks.AsioBufferSwitchHandler BufferSwitchCallback;
    public AsioCallbacks.AsioSampleRateHandler SampleRateCallback;
    public AsioCallbacks.AsioMessageHandler MessageCallback;
    public AsioCallbacks.AsioFutureHandler FutureCallback;

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int AsioMessageHandler(NAudio.Wave.Asio.AsioMessageSelector selector, int value, IntPtr message, IntPtr options);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AsioBufferSwitchHandler(int bufferIndex, bool directProcess);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate IntPtr AsioFutureHandler(IntPtr parameters, int bufferIndex, bool directProcess);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AsioSampleRateHandler(double sampleRate);
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal struct AsioDriverInfo
{
    public int Version;
    /// <summary>
    /// In a marshalled struct a bool becomes a 4-byte value by default, so each of these two flags
    /// takes four bytes.
    /// </summary>
    public bool SupportsInput;
    public bool SupportsOutput;
    public int Latency;
    /// <summary>
    /// Forces the enum to marshal as a 4-byte unsigned integer, whatever its underlying type.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    public NAudio.Wave.Asio.AsioSampleType SampleType;
    /// <summary>
    /// Marshalled as an inline buffer of 32 characters, terminator included, rather than as a
    /// pointer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string DriverName;
}

internal struct BufferDescriptor2
{
    public uint Flags;
    public int Count;
    public MediaFormat Format;
    public MediaBuffer Data;
}

internal delegate void AsioBufferCallback(IntPtr[] inputBuffers, IntPtr[] outputBuffers);

[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal struct WaveFormatInfo
{
    public int Channels;
    public int SampleRate;
    public int BitDepth;
    public int BlockAlign;
    public EncodingKind Encoding;
    public FormatExtension Extension;
}

internal delegate void PositionChangedHandler(AsioSampleArgs args);
