using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// The attribute-store methods are declared here again, ahead of the sample methods, because a
/// ComImport interface does not take vtable slots from its base. Dropping them would shift every
/// sample method onto the wrong slot.
/// </summary>
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("c40a00f2-b93a-4d80-ae8c-5a1c634f58e4")]
internal interface ResolvedTarget : IBaseObject
{
	/// <summary>
	/// LPStruct on a Guid passes a pointer to it, as the native GUID reference parameters expect.
	/// </summary>
	void GetItem([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [In, Out] nint value);
	void GetItemType([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, out int itemType);
	void CompareItem([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, nint value, [MarshalAs(UnmanagedType.Bool)] out bool result);
	void Compare([MarshalAs(UnmanagedType.Interface)] IBaseObject other, int matchType, [MarshalAs(UnmanagedType.Bool)] out bool result);
	void GetUInt32([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, out int value);
	void GetUInt64([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, out long value);
	void GetDouble([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, out double value);
	void GetGuid([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, out System.Guid value);
	void GetStringLength([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, out int length);
	/// <summary>
	/// Size is in characters and must include room for the terminator. Get the length first and add
	/// one.
	/// </summary>
	void GetString([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder value, int size, out int length);
	void GetAllocatedString([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [MarshalAs(UnmanagedType.LPWStr)] out string value, out int length);
	void GetBlobSize([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, out int size);
	void GetBlob([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int bufferSize, out int blobSize);
	void GetAllocatedBlob([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, out nint buffer, out int size);
	void GetUnknown([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [In, MarshalAs(UnmanagedType.LPStruct)] System.Guid interfaceId, [MarshalAs(UnmanagedType.IUnknown)] out object value);
	void SetItem([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, nint value);
	void DeleteItem([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key);
	void DeleteAllItems();
	void SetUInt32([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, int value);
	void SetUInt64([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, long value);
	void SetDouble([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, double value);
	void SetGuid([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [In, MarshalAs(UnmanagedType.LPStruct)] System.Guid value);
	void SetString([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [In, MarshalAs(UnmanagedType.LPWStr)] string value);
	/// <summary>
	/// SizeParamIndex=2 tells the marshaller to take the array length from bufferSize, so the two
	/// must agree.
	/// </summary>
	void SetBlob([In, MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] byte[] buffer, int bufferSize);
	void SetUnknown([MarshalAs(UnmanagedType.LPStruct)] System.Guid key, [In, MarshalAs(UnmanagedType.IUnknown)] object value);
	void LockStore();
	void UnlockStore();
	void GetCount(out int count);
	void GetItemByIndex(int index, out System.Guid key, [In, Out] nint value);
	void CopyAllItems([In, MarshalAs(UnmanagedType.Interface)] IBaseObject destination);
	void GetSampleFlags(out int flags);
	void SetSampleFlags(int flags);
	/// <summary>
	/// Times and durations are in 100-nanosecond units, so one second is 10,000,000.
	/// </summary>
	void GetSampleTime(out long sampleTime);
	void SetSampleTime(long sampleTime);
	void GetSampleDuration(out long sampleDuration);
	void SetSampleDuration(long sampleDuration);
	void GetBufferCount(out int bufferCount);
	void GetBufferByIndex(int index, out IMediaBuffer buffer);
	/// <summary>
	/// This may merge several buffers into one new buffer. Prefer it over GetBufferByIndex when the
	/// sample holds more than one buffer.
	/// </summary>
	void ConvertToContiguousBuffer(out IMediaBuffer buffer);
	void AddBuffer(IMediaBuffer buffer);
	void RemoveBufferByIndex(int index);
	void RemoveAllBuffers();
	void GetTotalLength(out int totalLength);
	void CopyToBuffer(IMediaBuffer buffer);
}
