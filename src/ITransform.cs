using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Order must match the native transform vtable slot for slot, since calls are dispatched by
/// position.
/// </summary>
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("bf94c121-5b05-4e6f-8000-ba598961414d")]
internal interface ITransform
{
	void GetStreamLimits(out int inputMinimum, out int inputMaximum, out int outputMinimum, out int outputMaximum);
	void GetStreamCount(out int inputStreams, out int outputStreams);
	void GetStreamIds([In] int inputIdCount, [In, Out] nint inputIds, [In] int outputIdCount, [In, Out] nint outputIds);
	void GetInputStreamInfo([In] int inputStreamId, out PositionRecord streamInfo);
	void GetOutputStreamInfo([In] int outputStreamId, out ElementRange streamInfo);
	void GetAttributes(out IBaseObject attributes);
	void GetInputStreamAttributes([In] int inputStreamId, out IBaseObject attributes);
	void GetOutputStreamAttributes([In] int outputStreamId, out IBaseObject attributes);
	void DeleteInputStream([In] int streamId);
	void AddInputStreams([In] int streamCount, [In] nint streamIds);
	void GetInputAvailableType([In] int inputStreamId, [In] int typeIndex, out IItemHandle mediaType);
	void GetOutputAvailableType([In] int outputStreamId, [In] int typeIndex, out IItemHandle mediaType);
	/// <summary>
	/// Set the input type before the output type. Many transforms list no output types until an
	/// input type is set.
	/// </summary>
	void SetInputType([In] int inputStreamId, [In] IItemHandle mediaType, [In] TypeSetFlags flags);
	void SetOutputType([In] int outputStreamId, [In] IItemHandle mediaType, [In] TypeSetFlags flags);
	void GetInputCurrentType([In] int inputStreamId, out IItemHandle mediaType);
	void GetOutputCurrentType([In] int outputStreamId, out IItemHandle mediaType);
	void GetInputStatus([In] int inputStreamId, out InputStatusFlags flags);
	void GetOutputStatus([In] int outputStreamId, out OutputStatusFlags flags);
	void SetOutputBounds([In] long lowerBound, [In] long upperBound);
	void ProcessEvent([In] int inputStreamId, [In] IMediaEvent mediaEvent);
	/// <summary>
	/// Messages such as drain or flush change what ProcessOutput returns next, so send them before
	/// asking for the remaining output.
	/// </summary>
	void ProcessMessage([In] TransformMessage message, [In] nint parameter);
	void ProcessInput([In] int inputStreamId, [In] ResolvedTarget sample, int flags);
	/// <summary>
	/// PreserveSig keeps the HRESULT as the return value. Asking for more input is an expected
	/// result in the processing loop and must not become an exception.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int ProcessOutput([In] ProcessOutputFlags flags, [In] int outputBufferCount, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] BindingEntry[] outputSamples, out ProcessOutputStatus status);
}
