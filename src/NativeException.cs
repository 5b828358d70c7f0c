using System;

/// <summary>
/// The result of a native call; 0 is success.
/// </summary>
internal enum NativeStatus
{
	Success = 0,
}

/// <summary>
/// Thrown for a failing native status, which it keeps as its HResult.
/// </summary>
internal sealed class NativeException : Exception
{
	public NativeException(NativeStatus status, string message) : base(message)
	{
		HResult = (int) status;
	}

	public static void Check(NativeStatus status, string message)
	{
		if (status != NativeStatus.Success)
		{
			throw new NativeException(status, message);
		}
	}
}
