using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native reader that NativeBufferReader feeds. Each call takes the reader instance, its
/// buffer descriptor and the descriptor's size.
/// </summary>
internal static class NativeMethods
{
	[DllImport("datareader.dll", EntryPoint = "Initialize")]
	public static extern NativeStatus Initialize(IntPtr instance, BufferDescriptor args, int size);

	[DllImport("datareader.dll", EntryPoint = "Uninitialize")]
	public static extern NativeStatus Uninitialize(IntPtr instance, BufferDescriptor args, int size);

	[DllImport("datareader.dll", EntryPoint = "UpdateStatus")]
	public static extern NativeStatus UpdateStatus(IntPtr instance, BufferDescriptor args, int size);
}

/// <summary>
/// Describes the managed buffer to the native reader. Blittable, so that it is pinned and the
/// reader writes ulFlags into it.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal sealed class BufferDescriptor
{
	public IntPtr pBuf;
	public int nNumBytes;
	public ulong ullDATA_READER_ARG_SIGNATURE;
	public IntPtr pDataReaderArg;
	public DescriptorFlags ulFlags;
}

[Flags]
internal enum DescriptorFlags : uint
{
	EndOfBuffer = 1,
}
