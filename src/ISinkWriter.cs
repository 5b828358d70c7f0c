using System;
using System.Runtime.InteropServices;

/// <summary>
/// Members follow the native sink writer vtable order. The call order is AddStream, then
/// SetInputMediaType, then BeginWriting, then WriteSample, then FinishWriting.
/// </summary>
[ComImport, Guid("3137f1cd-fe5e-4805-a5d8-fb477448cb3d"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ISinkWriter
{
	void AddStream([In, MarshalAs(UnmanagedType.Interface)] IItemHandle targetMediaType, out int streamIndex);
	void SetInputMediaType([In] int streamIndex, [In, MarshalAs(UnmanagedType.Interface)] IItemHandle inputMediaType, [In, MarshalAs(UnmanagedType.Interface)] IBaseObject encodingParameters);
	void BeginWriting();
	void WriteSample([In] int streamIndex, [In, MarshalAs(UnmanagedType.Interface)] ResolvedTarget sample);
	void SendStreamTick([In] int streamIndex, [In] long timestamp);
	void PlaceMarker([In] int streamIndex, [In] nint context);
	void NotifyEndOfSegment([In] int streamIndex);
	void Flush([In] int streamIndex);
	/// <summary>
	/// Until this returns, the output file is incomplete. Skipping it leaves a file that cannot be
	/// played.
	/// </summary>
	void FinishWriting();
	void GetServiceForStream([In] int streamIndex, [In] ref System.Guid service, [In] ref System.Guid interfaceId, out nint serviceObject);
	void GetStatistics([In] int streamIndex, [In, Out] WriterStatistics statistics);
}
