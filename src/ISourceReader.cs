using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Slot order must match the native source reader vtable exactly, because COM calls go by position,
/// not by name. Inserting or reordering members calls the wrong native method.
/// </summary>
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("70ae66f2-c809-4e4f-8915-bdcb406b7993")]
internal interface ISourceReader
{
	void GetStreamSelection([In] int streamIndex, [MarshalAs(UnmanagedType.Bool)] out bool selected);
	void SetStreamSelection([In] int streamIndex, [MarshalAs(UnmanagedType.Bool), In] bool selected);
	void GetNativeMediaType([In] int streamIndex, [In] int typeIndex, out IItemHandle mediaType);
	void GetCurrentMediaType([In] int streamIndex, out IItemHandle mediaType);
	void SetCurrentMediaType([In] int streamIndex, nint reserved, [In] IItemHandle mediaType);
	void SetCurrentPosition([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid timeFormat, [In] nint position);
	/// <summary>
	/// Check stream flags before using the sample. At end of stream or on a gap the sample can come
	/// back null.
	/// </summary>
	void ReadSample([In] int streamIndex, [In] int controlFlags, out int actualStreamIndex, out SampleReadFlags streamFlags, out ulong timestamp, out ResolvedTarget sample);
	void Flush([In] int streamIndex);
	void GetServiceForStream([In] int streamIndex, [In, MarshalAs(UnmanagedType.LPStruct)] System.Guid service, [In, MarshalAs(UnmanagedType.LPStruct)] System.Guid interfaceId, out nint serviceObject);
	/// <summary>
	/// PreserveSig returns the raw HRESULT instead of throwing, so a missing attribute can be
	/// handled by the caller without an exception.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetPresentationAttribute([In] int streamIndex, [In, MarshalAs(UnmanagedType.LPStruct)] System.Guid attribute, [Out] nint value);
}
