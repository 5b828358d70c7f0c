/*
 * Wraps a COM interface whose Request calls return HRESULTs, turning failures into exceptions, and
 * releases the COM object on the first Dispose only.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class ComObjectWrapper : IDisposable
{
	private IComInterface comInterface;

	internal ComObjectWrapper(IComInterface rpcInterface)
	{
		comInterface = rpcInterface;
	}

	public IntPtr GetProperty(int request)
	{
		IntPtr value;
		// The out value is returned only when the HRESULT is not a failure.
		Marshal.ThrowExceptionForHR(comInterface.Request(request, out value));
		return value;
	}

	public void SetProperty(int request, NativeStructure msg)
	{
		Marshal.ThrowExceptionForHR(comInterface.Request(request, msg));
	}

	public void Dispose()
	{
		if (comInterface != null)
		{
			Marshal.ReleaseComObject(comInterface);
			comInterface = null;
			GC.SuppressFinalize(this);
		}
	}
}
