using System;
using System.Runtime.InteropServices;

// Media Foundation, DMO and ASIO types that the interop declarations name. Nothing calls their
// members, so each is declared in its plainest form.

internal interface IItemHandle
{
}

internal interface IBaseObject
{
}

internal interface IMediaBuffer
{
}

internal interface IMFByteStream
{
}

internal interface IMediaEvent
{
}

internal interface EventHandlerRef
{
}

[StructLayout(LayoutKind.Sequential)]
internal sealed class NativeHandle
{
}

[StructLayout(LayoutKind.Sequential)]
internal sealed class WriterStatistics
{
}

internal enum SampleReadFlags
{
}

internal enum TypeSetFlags
{
}

internal enum InputStatusFlags
{
}

internal enum OutputStatusFlags
{
}

internal enum TransformMessage
{
}

internal enum ProcessOutputFlags
{
}

internal enum ProcessOutputStatus
{
}

internal enum QueryFlags
{
}

internal enum CallContextInfo
{
}

internal enum ElementValue
{
}

internal enum OwnerHandle
{
}

internal enum EnumFlags
{
}

internal enum FadeResult
{
}

[StructLayout(LayoutKind.Sequential)]
internal struct ComDescriptor
{
}

[StructLayout(LayoutKind.Sequential)]
internal struct ValueItem
{
}

[StructLayout(LayoutKind.Sequential)]
internal struct MediaFormat
{
}

[StructLayout(LayoutKind.Sequential)]
internal struct MediaBuffer
{
}

[StructLayout(LayoutKind.Sequential)]
internal struct FormatExtension
{
}

internal sealed class AsioSampleArgs : EventArgs
{
}

internal sealed class PlaybackEventArgs : EventArgs
{
}
