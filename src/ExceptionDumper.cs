using System;
using System.IO;

internal static class ExceptionDumper
{
	/// <summary>
	/// Writes the exception and its inner exceptions, at most levels of them, each with its type,
	/// message and stack trace.
	/// </summary>
	public static void Write(Exception ex, int levels, TextWriter writer)
	{
		for (int level = 0; ex != null && level < levels; level++, ex = ex.InnerException)
		{
			writer.WriteLine(ex.GetType());
			writer.WriteLine(ex.Message);
			writer.WriteLine(ex.StackTrace);
		}
	}
}
