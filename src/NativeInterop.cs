/*
 * P/Invoke entry points into the Media Foundation libraries mfplat, mfreadwrite and mf. They cover
 * startup and shutdown, media types, source readers, sink writers, byte streams, transform
 * enumeration, samples, buffers, attributes and transcode output types. Every declaration sets
 * PreserveSig to false, so a failing HRESULT is thrown as an exception. Each also sets
 * ExactSpelling, so only the exact export name is looked up. Media Foundation needs MFStartup
 * before the other calls and a matching MFShutdown afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

internal static class NativeInterop
{
    [DllImport("mfplat.dll", EntryPoint = "MFStartup", ExactSpelling = true, PreserveSig = false)]
    public static extern void MFStartup(int version, int flags);

    [DllImport("mfplat.dll", EntryPoint = "MFShutdown", ExactSpelling = true, PreserveSig = false)]
    public static extern void MFShutdown();

    [DllImport("mfplat.dll", EntryPoint = "MFCreateMediaType", ExactSpelling = true, PreserveSig = false)]
    internal static extern void MFCreateMediaType(out IItemHandle mediaType);

    [DllImport("mfplat.dll", EntryPoint = "MFInitMediaTypeFromWaveFormatEx", ExactSpelling = true, PreserveSig = false)]
    internal static extern void MFInitMediaTypeFromWaveFormatEx([In] IItemHandle mediaType, [In] WaveFormat waveFormat, [In] int size);

    [DllImport("mfplat.dll", EntryPoint = "MFCreateWaveFormatExFromMFMediaType", ExactSpelling = true, PreserveSig = false)]
    internal static extern void MFCreateWaveFormatExFromMFMediaType(IItemHandle mediaType, ref IntPtr waveFormat, ref int size, int flags);

    [DllImport("mfreadwrite.dll", EntryPoint = "MFCreateSourceReaderFromURL", ExactSpelling = true, PreserveSig = false)]
    public static extern void MFCreateSourceReaderFromURL([In] [MarshalAs(UnmanagedType.LPWStr)] string url, [In] IBaseObject attributes, [MarshalAs(UnmanagedType.Interface)] out ISourceReader sourceReader);

    [DllImport("mfreadwrite.dll", EntryPoint = "MFCreateSourceReaderFromByteStream", ExactSpelling = true, PreserveSig = false)]
    public static extern void MFCreateSourceReaderFromByteStream([In] IMFByteStream byteStream, [In] IBaseObject attributes, [MarshalAs(UnmanagedType.Interface)] out ISourceReader sourceReader);

    [DllImport("mfreadwrite.dll", EntryPoint = "MFCreateSinkWriterFromURL", ExactSpelling = true, PreserveSig = false)]
    public static extern void MFCreateSinkWriterFromURL([In] [MarshalAs(UnmanagedType.LPWStr)] string url, [In] IMFByteStream byteStream, [In] IBaseObject attributes, out ISinkWriter sinkWriter);

    /// <summary>
    /// Wraps a COM IStream as a Media Foundation byte stream, the form the byte-stream reader and
    /// writer factories above accept.
    /// </summary>
    [DllImport("mfplat.dll", EntryPoint = "MFCreateMFByteStreamOnStream", ExactSpelling = true, PreserveSig = false)]
    public static extern void MFCreateMFByteStreamOnStream([In] IStream stream, out IMFByteStream byteStream);

    [DllImport("mfplat.dll", EntryPoint = "MFTEnumEx", ExactSpelling = true, PreserveSig = false)]
    public static extern void MFTEnumEx([In] Guid category, [In] QueryFlags flags, [In] NativeHandle inputType, [In] NativeHandle outputType, out IntPtr activates, out int count);

    [DllImport("mfplat.dll", EntryPoint = "MFCreateSample", ExactSpelling = true, PreserveSig = false)]
    internal static extern void MFCreateSample(out ResolvedTarget sample);

    [DllImport("mfplat.dll", EntryPoint = "MFCreateMemoryBuffer", ExactSpelling = true, PreserveSig = false)]
    internal static extern void MFCreateMemoryBuffer(int maxLength, out IMediaBuffer buffer);

    [DllImport("mfplat.dll", EntryPoint = "MFCreateAttributes", ExactSpelling = true, PreserveSig = false)]
    internal static extern void MFCreateAttributes([MarshalAs(UnmanagedType.Interface)] out IBaseObject attributes, [In] int initialSize);

    [DllImport("mf.dll", EntryPoint = "MFTranscodeGetAudioOutputAvailableTypes", ExactSpelling = true, PreserveSig = false)]
    public static extern void MFTranscodeGetAudioOutputAvailableTypes([In] [MarshalAs(UnmanagedType.LPStruct)] Guid subType, [In] QueryFlags flags, [In] IBaseObject codecConfig, [MarshalAs(UnmanagedType.Interface)] out EventHandlerRef availableTypes);
}
