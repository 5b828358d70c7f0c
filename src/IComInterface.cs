using System;
using System.Runtime.InteropServices;

/// <summary>
/// The requests of the COM object behind ComObjectWrapper; each returns an HRESULT.
/// </summary>
internal interface IComInterface
{
	int Request(int request, out IntPtr value);

	int Request(int request, NativeStructure msg);
}

[StructLayout(LayoutKind.Sequential)]
internal struct NativeStructure
{
}
